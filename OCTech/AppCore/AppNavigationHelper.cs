using OCTech.Utilities.Settings;

namespace OCTech.AppCore;

/// <summary>
/// The way the app navigates now: by the menu or by tabs.
/// </summary>
public static class AppNavigationHelper
{
    /// <summary>Gets the navigation mode in use.</summary>
    public static AppNavigationMode Current { get; private set; } = AppNavigationMode.HamburgerMenu;

    /// <summary>Occurs when the navigation mode changes.</summary>
    public static event EventHandler? AppNavigationModeChanged;

    /// <summary>Uses a navigation mode.</summary>
    public static void SetAppNavigationMode(AppNavigationMode mode)
    {
        if (Current == mode)
            return;

        Current = mode;
        AppNavigationModeChanged?.Invoke(null, EventArgs.Empty);
    }
}

/// <summary>
/// Text helpers.
/// </summary>
public static class StringExtensions
{
    /// <summary>Returns the text with its first letter in upper case.</summary>
    public static string Capitalize(string text) => string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text[1..];
}
