using System.Globalization;

namespace OCTech.Utilities.Settings;

/// <summary>
/// The general settings: the language the user chose.
/// </summary>
public class GeneralPreferences(Preferences preferences)
{
    /// <summary>Gets the culture the user chose, or null for the device's.</summary>
    public CultureInfo? Culture => preferences.Get<string?>(nameof(Culture)) is { Length: > 0 } name ? CultureInfo.GetCultureInfo(name) : null;
}
