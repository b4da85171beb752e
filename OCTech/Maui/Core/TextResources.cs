namespace OCTech.Maui.Core.Localization;

/// <summary>
/// Texts of the shared controls.
/// </summary>
public static class TextResources
{
    /// <summary>The normal playback speed.</summary>
    public const string Normal = "Normal";
}
