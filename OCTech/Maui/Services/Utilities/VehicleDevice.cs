/*
 * Shares app-theme changes through a static event raised by NotifyAllApThemeStateChanged with a
 * null sender; the default theme falls back to Light.
 */
using Microsoft.Maui.ApplicationModel;

namespace OCTech.Maui.Services.Utilities;

public static class VehicleDevice
{
    public static event EventHandler<bool>? AppThemeStateChanged;

    public static AppTheme DefaultThemeState => Application.Current?.RequestedTheme ?? AppTheme.Light;

    public static void NotifyAllApThemeStateChanged(bool isDark) => AppThemeStateChanged?.Invoke(null, isDark);
}
