using Microsoft.Maui.ApplicationModel;

namespace OCTech.Maui;

/// <summary>
/// The colors of the app's theme.
/// </summary>
public static class ColorHelpers
{
    /// <summary>Gets a value indicating whether the app shows its dark theme.</summary>
    public static bool DarkMode => Application.Current?.RequestedTheme == AppTheme.Dark;
}
