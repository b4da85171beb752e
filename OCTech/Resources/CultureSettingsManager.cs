/*
 * Maps each CultureSetting value to a language code by its numeric position in Languages, and maps
 * a culture name back to that setting.
 */
using OCTech.Utilities.Settings;

namespace OCTech.Resources;

public sealed record CultureLocale(string Language);

public static class CultureSettingsManager
{
    static readonly string[] Languages = ["en", "de", "en"];

    public static CultureSetting[] Supported { get; } = Enum.GetValues<CultureSetting>();

    public static CultureLocale GetLocale(CultureSetting value) => new(Languages[(int)value]);

    /// <summary>
    /// Only the part before the first '-' is compared, so "de-AT" gives 1. Null or an unlisted
    /// language gives 0, and "en" always yields 0.
    /// </summary>
    public static CultureSetting FromLanguage(string? name) => (CultureSetting)Math.Max(0, Array.IndexOf(Languages, name?.Split('-')[0]));
}
