namespace OCTech.Utilities;

public sealed class RefreshLimiter
{
}
