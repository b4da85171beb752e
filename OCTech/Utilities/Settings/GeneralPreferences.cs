using System.Globalization;
using OCTech.Resources;
using OCTech.Utilities.Settings.Dashboards;
using OCTech.Utilities.TripManagement;

namespace OCTech.Utilities.Settings;

/// <summary>
/// One stored setting: its key in the preferences and its value.
/// </summary>
public sealed class PreferenceSetting<T>(Preferences preferences, string key, T defaultValue)
{
    /// <summary>Gets or sets the stored value.</summary>
    public T Value
    {
        get => preferences.Get(key, defaultValue);
        set => preferences.Set(key, value);
    }
}

/// <summary>
/// The general settings: language, gauges, dashboards, connection and trips.
/// </summary>
public class GeneralPreferences(Preferences preferences)
{
    /// <summary>Gets the culture the user chose, or null for the device's.</summary>
    public CultureInfo? Culture => preferences.Get<string?>(nameof(Culture)) is { Length: > 0 } name ? CultureInfo.GetCultureInfo(name) : null;

    /// <summary>Gets or sets the language the user chose.</summary>
    public CultureSetting CurrentCulture
    {
        get => CultureSettingsManager.FromLanguage(Culture?.Name);
        set => preferences.Set(nameof(Culture), CultureSettingsManager.GetLocale(value).Language);
    }

    /// <summary>Gets whether gauges show the dot on the needle.</summary>
    public PreferenceSetting<bool> GaugeShowHandleDot => new(preferences, nameof(GaugeShowHandleDot), true);

    /// <summary>Gets whether gauges show their concentric circles.</summary>
    public PreferenceSetting<bool> GaugeShowConcentricCircles => new(preferences, nameof(GaugeShowConcentricCircles), true);

    /// <summary>Gets the experimental features turned on, by name.</summary>
    public PreferenceSetting<string> ExperimentalFeatures => new(preferences, nameof(ExperimentalFeatures), string.Empty);

    /// <summary>Gets whether dashboards use the chill effect.</summary>
    public PreferenceSetting<bool> UseChillEffect => new(preferences, nameof(UseChillEffect), false);

    /// <summary>Gets the grid gauges snap to.</summary>
    public PreferenceSetting<DashboardSnapToGridMode> DashboardSnapToGridMode => new(preferences, nameof(DashboardSnapToGridMode), Dashboards.DashboardSnapToGridMode.Small);

    /// <summary>Gets how much needles are smoothed.</summary>
    public PreferenceSetting<DashboardGaugeSmoothing> DashboardGaugeSmoothing => new(preferences, nameof(DashboardGaugeSmoothing), Dashboards.DashboardGaugeSmoothing.Medium);

    /// <summary>Gets whether dashboards are always dark.</summary>
    public PreferenceSetting<bool> DashboardForceDarkMode => new(preferences, nameof(DashboardForceDarkMode), false);

    /// <summary>Gets whether the screen stays on.</summary>
    public PreferenceSetting<bool> AlwaysStayAwake => new(preferences, nameof(AlwaysStayAwake), false);

    /// <summary>Gets whether reading restarts after a failure.</summary>
    public PreferenceSetting<bool> AutomaticallyRestartPollingThread => new(preferences, nameof(AutomaticallyRestartPollingThread), true);

    /// <summary>Gets whether the status bar is hidden.</summary>
    public PreferenceSetting<bool> HideStatusBar => new(preferences, nameof(HideStatusBar), false);

    /// <summary>Gets whether the app connects over Wi-Fi at start.</summary>
    public PreferenceSetting<bool> AutomaticallyConnectThroughWifi => new(preferences, nameof(AutomaticallyConnectThroughWifi), false);

    /// <summary>Gets whether the app connects over USB at start.</summary>
    public PreferenceSetting<bool> AutomaticallyConnectThroughUSB => new(preferences, nameof(AutomaticallyConnectThroughUSB), false);

    /// <summary>Gets how long a trip continues after a disconnect.</summary>
    public PreferenceSetting<TripContinuationTime> TripContinuationTime => new(preferences, nameof(TripContinuationTime), TripManagement.TripContinuationTime.FiveMinutes);

    /// <summary>Gets whether trip statistics are saved.</summary>
    public PreferenceSetting<bool> SaveTripStatisticsToDatabase => new(preferences, nameof(SaveTripStatisticsToDatabase), true);

    /// <summary>Gets whether data is recorded while charging.</summary>
    public PreferenceSetting<bool> RecordDataHistoryWhileCharging => new(preferences, nameof(RecordDataHistoryWhileCharging), false);
}

/// <summary>
/// The voice, volume and pitch of the spoken alerts.
/// </summary>
public sealed class SpeechPreferences(Preferences preferences)
{
    /// <summary>Gets or sets the volume, 0 to 1.</summary>
    public double Volume { get => preferences.Get(nameof(Volume), 1.0); set => preferences.Set(nameof(Volume), value); }

    /// <summary>Gets or sets the pitch, 0 to 2.</summary>
    public double Pitch { get => preferences.Get(nameof(Pitch), 1.0); set => preferences.Set(nameof(Pitch), value); }

    /// <summary>Gets or sets the id of the voice, or empty for the default one.</summary>
    public string SelectedVoice { get => preferences.Get(nameof(SelectedVoice), string.Empty); set => preferences.Set(nameof(SelectedVoice), value); }
}

/// <summary>
/// The parameters the data log records, and whether the log saves itself.
/// </summary>
public sealed class PidPreferences(Preferences preferences)
{
    List<LoggedPid>? loggedPIDs;

    /// <summary>Gets every known parameter with whether it is logged.</summary>
    public List<LoggedPid> LoggedPIDs => loggedPIDs ??= [.. OBD2.PIDs.StandardPIDs.All.Where(p => p.BaseUnit != OBD2.Units.Unit.None)
        .Select(p => new LoggedPid(p.Name, Names.Contains(p.Name), Save))];

    /// <summary>Gets or sets whether a log is saved when the connection ends.</summary>
    public bool AutoSaveLog { get => preferences.Get(nameof(AutoSaveLog), true); set => preferences.Set(nameof(AutoSaveLog), value); }

    string[] Names => preferences.Get("LoggedPIDs", "Engine speed,Vehicle speed,Engine coolant temperature").Split(',');

    void Save() => preferences.Set("LoggedPIDs", string.Join(",", LoggedPIDs.Where(p => p.IsLogged).Select(p => p.Name)));
}

/// <summary>
/// A parameter and whether the data log records it.
/// </summary>
public sealed class LoggedPid(string name, bool isLogged, Action changed) : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
{
    /// <summary>Gets the parameter's name.</summary>
    public string Name => name;

    /// <summary>Gets or sets whether the parameter is logged; a change is stored.</summary>
    public bool IsLogged
    {
        get => isLogged;
        set
        {
            if (SetProperty(ref isLogged, value))
                changed();
        }
    }
}

/// <summary>
/// The languages the app is translated into; the last one asks for help with a translation.
/// </summary>
public enum CultureSetting
{
    English,
    Deutsch,
    Français,
    Other,
}

/// <summary>
/// How the app navigates between its pages, and the layout it is previewed in.
/// </summary>
public enum AppNavigationMode
{
    HamburgerMenu,
    ScrollableTabs,
    Mobile,
    Legacy,
    Laptop,
}
