/*
 * Texts for the settings pages. Properties built with T give German when the UI culture's
 * two-letter language is "de" and English otherwise. They are evaluated on every read, so they
 * follow a culture change. The plain properties and constants give the same English text in every
 * culture.
 */
using System.Globalization;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// The texts of the settings pages, in the language of the user interface (English or German).
/// </summary>
public static partial class Strings
{
    public static string Settings => T("Settings", "Einstellungen");
    public static string General => T("General", "Allgemein");
    public static string Language => T("Language", "Sprache");
    public static string Units => T("Units", "Einheiten");
    public static string Logging => T("Logging", "Protokollierung");
    public static string Speech => T("Speech", "Sprachausgabe");
    public static string CloudSync => T("Cloud Sync", "Cloud-Synchronisierung");
    public static string Alerts => T("Alerts", "Warnungen");
    /// <summary>
    /// The same text serves both languages.
    /// </summary>
    public static string Extras => "Extras";
    public static string Advanced => T("Advanced", "Erweitert");
    public static string Protocol => T("OBD2 Protocol", "OBD2-Protokoll");
    public static string Help => T("Help", "Hilfe");
    public static string General_PleaseHelpTranslateTheApp => "Please help translate the app";
    public static string General_AreYouFluentInALanguageOtherThanEnglish => "Are you fluent in a language other than English?";
    public static string General_WouldYouLikeToHelpTranslateTheAppToLocale => "Would you like to help translate the app into your language?";
    public static string CloudSettings_Linked_Label => "Linked to Dropbox";
    public static string CloudSettings_Linked_HelpText => "Whether the app is linked to a cloud account.";
    public static string CloudSyncDataDisclaimerText => "Synchronized data is stored in your cloud account.";
    public static string PID_NoSearchResultsFound => "Search parameters";
    /// <summary>
    /// Evaluated on each read by joining the app's base directory with "Help".
    /// </summary>
    public static string HelpFileRoot => Path.Combine(AppContext.BaseDirectory, "Help");

    /// <summary>
    /// Only the language part is compared, so "de-AT" and "de-CH" both give German. Every other
    /// culture, including the invariant one, gives English.
    /// </summary>
    static string T(string english, string german) => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? german : english;

    public static partial class ResourceStrings
    {
        public static string Appearance_Settings => T("Appearance", "Darstellung");
        /// <summary>
        /// Constants rather than T lookups, so they stay English in every culture.
        /// </summary>
        public const string Pages = "Pages", Tabs = "Tabs", Hamburger = "Hamburger", Menu = "Menu";
        public const string Download = "Download", Buy = "Buy", Purchased = "Purchased", Downloaded = "Downloaded";
        public const string Restore_Purchases = "Restore Purchases", Purchase_Again = "Purchase Again";
    }
}

/// <summary>
/// The texts of the list preferences.
/// </summary>
internal static class LanguageResources
{
    public const string Error_ValueNotFoundInList = "The value is not in the list.";
    public const string Error_ValueOutOfRange_format = "{0} must be between {1} and {2}.";
    public const string NoneSelected = "None";
    public const string PleaseSelectPlus = "Please select";
    public const string NoDevice = "No device";
}
