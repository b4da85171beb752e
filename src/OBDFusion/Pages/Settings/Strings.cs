using System.Globalization;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// The texts of the settings pages, in the language of the user interface (English, German or French).
/// </summary>
public static partial class Strings
{
    public static string Settings => T("Settings", "Einstellungen", "Réglages");
    public static string General => T("General", "Allgemein", "Général");
    public static string Language => T("Language", "Sprache", "Langue");
    public static string Units => T("Units", "Einheiten", "Unités");
    public static string Logging => T("Logging", "Protokollierung", "Journalisation");
    public static string Speech => T("Speech", "Sprachausgabe", "Parole");
    public static string CloudSync => T("Cloud Sync", "Cloud-Synchronisierung", "Synchronisation");
    public static string Alerts => T("Alerts", "Warnungen", "Alertes");
    public static string Extras => T("Extras", "Extras", "Extras");
    public static string Advanced => T("Advanced", "Erweitert", "Avancé");
    public static string Protocol => T("OBD2 Protocol", "OBD2-Protokoll", "Protocole OBD2");
    public static string Help => T("Help", "Hilfe", "Aide");
    public static string Layout => T("Layout", "Layout", "Disposition");
    public static string Navigation => T("Navigation", "Navigation", "Navigation");
    public static string General_PleaseHelpTranslateTheApp => "Please help translate the app";
    public static string General_AreYouFluentInALanguageOtherThanEnglish => "Are you fluent in a language other than English?";
    public static string General_WouldYouLikeToHelpTranslateTheAppToLocale => "Would you like to help translate the app into your language?";
    public static string CloudSettings_Linked_Label => "Linked to Dropbox";
    public static string CloudSettings_Linked_HelpText => "Whether the app is linked to a cloud account.";
    public static string CloudSyncDataDisclaimerText => "Synchronized data is stored in your cloud account.";
    public static string PID_NoSearchResultsFound => "Search parameters";
    public static string HelpFileRoot => Path.Combine(AppContext.BaseDirectory, "Help");

    static string T(string english, string german, string french) => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
    {
        "de" => german,
        "fr" => french,
        _ => english,
    };

    /// <summary>The texts of the appearance and extras pages.</summary>
    public static partial class ResourceStrings
    {
        public static string Appearance_Settings => T("Appearance", "Darstellung", "Apparence");
        public static string Pages => "Pages";
        public static string Tabs => "Tabs";
        public static string Hamburger => "Hamburger";
        public static string Menu => "Menu";
        public static string Download => "Download";
        public static string Buy => "Buy";
        public static string Purchased => "Purchased";
        public static string Downloaded => "Downloaded";
        public static string Restore_Purchases => "Restore Purchases";
        public static string Purchase_Again => "Purchase Again";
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
