using Microsoft.Maui.ApplicationModel;

namespace OCTech.Maui.Services.Utilities;

/// <summary>
/// The theme state that the app's pages follow.
/// </summary>
public static class VehicleDevice
{
    /// <summary>Raised when the pages should apply the dark (true) or light (false) theme.</summary>
    public static event EventHandler<bool>? AppThemeStateChanged;

    /// <summary>Gets the theme that applies unless a page overrides it.</summary>
    public static AppTheme DefaultThemeState => Application.Current?.RequestedTheme ?? AppTheme.Light;

    /// <summary>Tells every page to apply the dark (true) or light (false) theme.</summary>
    public static void NotifyAllApThemeStateChanged(bool isDark) => AppThemeStateChanged?.Invoke(null, isDark);
}
