/*
 * Typed views over the shared Preferences store. PreferenceSetting reads and writes one key on
 * every access and keeps nothing itself; GeneralPreferences hands out a fresh one per property,
 * keyed by the property's own name, and SpeechPreferences does the same with plain properties. The
 * culture choice is stored as a language name and mapped to and from the CultureSetting enum.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using OCTech.Resources;
using OCTech.Utilities.Settings.Dashboards;
using OCTech.Utilities.TripManagement;

namespace OCTech.Utilities.Settings;

/// <summary>
/// Each Value read goes through Preferences.Get, so the default applies while the key is missing,
/// and a write raises PreferenceChanged only when the value differs from the cached one.
/// </summary>
public sealed class PreferenceSetting<T>(Preferences preferences, string key, T defaultValue)
{
    public T Value { get => preferences.Get(key, defaultValue); set => preferences.Set(key, value); }
}

public class GeneralPreferences(Preferences preferences)
{
    /// <summary>
    /// An empty or missing stored name yields null rather than the invariant culture.
    /// </summary>
    public CultureInfo? Culture => preferences.Get<string?>(nameof(Culture)) is { Length: > 0 } name ? CultureInfo.GetCultureInfo(name) : null;

    public CultureSetting CurrentCulture
    {
        get => CultureSettingsManager.FromLanguage(Culture?.Name);
        // Stores only the language part of the locale for the chosen setting.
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

    /// <summary>
    /// CallerMemberName fills the key with the calling property's name, so renaming a property
    /// changes its storage key and leaves the saved value unread.
    /// </summary>
    PreferenceSetting<T> Setting<T>(T defaultValue, [CallerMemberName] string key = "") => new(preferences, key, defaultValue);
}

public sealed class SpeechPreferences(Preferences preferences)
{
    public double Volume { get => preferences.Get(nameof(Volume), 1.0); set => preferences.Set(nameof(Volume), value); }

    public double Pitch { get => preferences.Get(nameof(Pitch), 1.0); set => preferences.Set(nameof(Pitch), value); }

    public string SelectedVoice { get => preferences.Get(nameof(SelectedVoice), string.Empty); set => preferences.Set(nameof(SelectedVoice), value); }
}

public enum CultureSetting
{
    English,
    Deutsch,
    Other,
}

public enum AppNavigationMode
{
    HamburgerMenu,
    ScrollableTabs,
    Mobile,
    Legacy,
    Laptop,
}
