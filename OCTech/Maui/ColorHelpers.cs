/*
 * Reports dark mode when the running application's requested theme is Dark.
 */
using Microsoft.Maui.ApplicationModel;

namespace OCTech.Maui;

public static class ColorHelpers
{
    public static bool DarkMode => Application.Current?.RequestedTheme == AppTheme.Dark;
}
