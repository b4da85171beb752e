using System.Globalization;
using System.Runtime.CompilerServices;
using OCTech.Resources;
using OCTech.Utilities.Settings.Dashboards;
using OCTech.Utilities.TripManagement;

namespace OCTech.Utilities.Settings;

/// <summary>One stored setting: its key in the preferences and its value.</summary>
public sealed class PreferenceSetting<T>(Preferences preferences, string key, T defaultValue)
{
    public T Value { get => preferences.Get(key, defaultValue); set => preferences.Set(key, value); }
}

/// <summary>The general settings: the language, and the gauge, dashboard, connection and trip settings, each stored under its name.</summary>
public class GeneralPreferences(Preferences preferences)
{
    public CultureInfo? Culture => preferences.Get<string?>(nameof(Culture)) is { Length: > 0 } name ? CultureInfo.GetCultureInfo(name) : null;

    public CultureSetting CurrentCulture
    {
        get => CultureSettingsManager.FromLanguage(Culture?.Name);
        set => preferences.Set(nameof(Culture), CultureSettingsManager.GetLocale(value).Language);
    }

    public PreferenceSetting<bool> GaugeShowHandleDot => Setting(true);
    public PreferenceSetting<bool> GaugeShowConcentricCircles => Setting(true);
    public PreferenceSetting<string> ExperimentalFeatures => Setting(string.Empty);
    public PreferenceSetting<bool> UseChillEffect => Setting(false);
    public PreferenceSetting<DashboardSnapToGridMode> DashboardSnapToGridMode => Setting(Dashboards.DashboardSnapToGridMode.Small);
    public PreferenceSetting<DashboardGaugeSmoothing> DashboardGaugeSmoothing => Setting(Dashboards.DashboardGaugeSmoothing.Medium);
    public PreferenceSetting<bool> DashboardForceDarkMode => Setting(false);
    public PreferenceSetting<bool> AlwaysStayAwake => Setting(false);
    public PreferenceSetting<bool> AutomaticallyRestartPollingThread => Setting(true);
    public PreferenceSetting<bool> HideStatusBar => Setting(false);
    public PreferenceSetting<bool> AutomaticallyConnectThroughWifi => Setting(false);
    public PreferenceSetting<bool> AutomaticallyConnectThroughUSB => Setting(false);
    public PreferenceSetting<TripContinuationTime> TripContinuationTime => Setting(TripManagement.TripContinuationTime.FiveMinutes);
    public PreferenceSetting<bool> SaveTripStatisticsToDatabase => Setting(true);
    public PreferenceSetting<bool> RecordDataHistoryWhileCharging => Setting(false);

    PreferenceSetting<T> Setting<T>(T defaultValue, [CallerMemberName] string key = "") => new(preferences, key, defaultValue);
}

/// <summary>The voice (its id, or empty for the default), volume (0 to 1) and pitch (0 to 2) of the spoken alerts.</summary>
public sealed class SpeechPreferences(Preferences preferences)
{
    public double Volume { get => preferences.Get(nameof(Volume), 1.0); set => preferences.Set(nameof(Volume), value); }

    public double Pitch { get => preferences.Get(nameof(Pitch), 1.0); set => preferences.Set(nameof(Pitch), value); }

    public string SelectedVoice { get => preferences.Get(nameof(SelectedVoice), string.Empty); set => preferences.Set(nameof(SelectedVoice), value); }
}

/// <summary>The languages of the app; the last one asks for help with a translation.</summary>
public enum CultureSetting
{
    English,
    Deutsch,
    Other,
}

/// <summary>How the app navigates between its pages, and the layout it is shown in.</summary>
public enum AppNavigationMode
{
    HamburgerMenu,
    ScrollableTabs,
    Mobile,
    Legacy,
    Laptop,
}
