using OCTech.Utilities.Settings;

namespace OCTech.AppCore;

/// <summary>The way the app navigates now: by the menu or by tabs.</summary>
public static class AppNavigationHelper
{
    public static AppNavigationMode Current { get; private set; } = AppNavigationMode.HamburgerMenu;

    public static void SetAppNavigationMode(AppNavigationMode mode) => Current = mode;
}

/// <summary>Text helpers.</summary>
public static class StringExtensions
{
    public static string Capitalize(string text) => string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text[1..];
}
