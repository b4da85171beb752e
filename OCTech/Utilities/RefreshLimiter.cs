namespace OCTech.Utilities;

/// <summary>Limits how often a display is refreshed.</summary>
public sealed class RefreshLimiter
{
}
