/*
 * Wraps the platform text-to-speech engine. It lists the voices the app offers and builds speech
 * options from saved speech preferences. Both methods ask the engine for its locales on each call,
 * and neither caches the result.
 */
using OCTech.Utilities.Settings;
using OCTech.Utilities.TripManagement;
using Microsoft.Maui.Media;

namespace OBDFusion.Services;

public static class SpeechHelper
{
    /// <summary>
    /// Keeps a locale only if its key "Language-Initials-Name" starts with none of the listed
    /// prefixes, compared case-insensitively. The initials are the first letter of each
    /// space-separated word of Country.
    /// </summary>
    public static async Task<Locale[]> GetLocalesAsync()
    {
        IEnumerable<Locale> locales = await TextToSpeech.Default.GetLocalesAsync();

        return (from loc in locales
                where (from string s in (loc.Country ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries)
                       select s[0]).ToArray() is char[] v
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("ar", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("zh", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("da", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("de", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("fa", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("fi", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("he", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("hi", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("id", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("Google", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("ja", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("ko", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("nb", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("nl", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("pt", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("ru", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("sv", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("th", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("tr", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("character", StringComparison.InvariantCultureIgnoreCase)
                && !$"{loc.Language}-{new string(v)}-{loc.Name}".StartsWith("unnamed", StringComparison.InvariantCultureIgnoreCase)
                select loc).ToArray();
    }


    /// <summary>
    /// Builds speech options from saved preferences, or defaults when none are given.
    /// </summary>
    public static async Task<SpeechOptions> GetSpeechOptions(SpeechPreferences speechPreferences)
    {
        IEnumerable<Locale> locales = await TextToSpeech.Default.GetLocalesAsync();

        // Null preferences, or a null Volume or Pitch, fall back to 1.0.
        SpeechOptions options = new()
        {
            Volume = (float?)speechPreferences?.Volume ?? (float)1.0,
            Pitch = (float?)speechPreferences?.Pitch ?? (float)1.0
        };

        // An empty voice id leaves Locale unset, so the engine uses its default voice.
        string identifier = speechPreferences?.SelectedVoice ?? string.Empty;
        if (!string.IsNullOrEmpty(identifier))
        {
            // The match is an exact Id comparison. If no installed voice matches, Locale ends up
            // null, which also means the default voice.
            options.Locale = locales.FirstOrDefault(p => p.Id == identifier);
        }

        return options;
    }


}
