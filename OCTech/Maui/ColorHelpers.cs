using Microsoft.Maui.ApplicationModel;

namespace OCTech.Maui;

/// <summary>The colors of the app's theme.</summary>
public static class ColorHelpers
{
    public static bool DarkMode => Application.Current?.RequestedTheme == AppTheme.Dark;
}
