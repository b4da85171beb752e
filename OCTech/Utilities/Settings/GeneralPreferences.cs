using System.Globalization;

namespace OCTech.Utilities.Settings;

/// <summary>
/// The general settings: the language the user chose.
/// </summary>
public class GeneralPreferences(Preferences preferences)
{
    public CultureInfo? Culture => preferences.Get<string?>(nameof(Culture)) is { Length: > 0 } name ? CultureInfo.GetCultureInfo(name) : null;
}
