/*
 * Keeps the app-wide navigation mode, which is the hamburger menu until set otherwise. Capitalize
 * upper-cases only a string's first character, e.g. "speed" to "Speed", and passes null or empty
 * through.
 */
using OCTech.Utilities.Settings;

namespace OCTech.AppCore;

public static class AppNavigationHelper
{
    public static AppNavigationMode Current { get; private set; } = AppNavigationMode.HamburgerMenu;

    public static void SetAppNavigationMode(AppNavigationMode mode) => Current = mode;
}

public static class StringExtensions
{
    public static string Capitalize(string text) => string.IsNullOrEmpty(text) ? text : char.ToUpperInvariant(text[0]) + text[1..];
}
