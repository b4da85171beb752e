/*
 * Builds the general settings page as a PreferencePage whose brace blocks are categories of
 * language, boolean, enum and string preferences. Each preference reads its value from the
 * GeneralPreferences taken from the store and reports changes to an On...Changed handler. The Bool
 * and Enum helpers wrap a PreferenceSetting in a getter lambda, so a preference shows the
 * setting's value at the moment it is read, not when the page was built.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings;

public sealed partial class GeneralPage
{
    /// <summary>
    /// Captured once in the constructor; every getter lambda on the page reads through this object.
    /// </summary>
    private readonly GeneralPreferences preferences;

    public GeneralPage(Preferences store)
    {
        preferences = store.General;
        // In each brace block the first string is the category title and the entries after it are
        // its preferences, so "Gauges" holds four. The dialog service comes from GetService, which
        // gives null when it is not registered.
        SetContent(new PreferencePage(Strings.General)
        {
            { Strings.Language, new LanguagePreference(preferences, App.Services!.GetService<IDialogService>()) },
            {
                "Gauges", Bool("Show the needle's dot", preferences.GaugeShowHandleDot, OnGaugeShowHandleDotChanged),
                Bool("Show concentric circles", preferences.GaugeShowConcentricCircles, OnGaugeShowConcentricCirclesChanged),
                Enum("Smoothing", preferences.DashboardGaugeSmoothing, OnDashboardGaugeSmoothingChanged), Bool("Chill effect", preferences.UseChillEffect, OnUseChillEffectChanged)
            },
            {
                "Dashboards", Enum("Snap to grid", preferences.DashboardSnapToGridMode, OnDashboardSnapToGridModeChanged),
                Bool("Dark mode", preferences.DashboardForceDarkMode, OnDashboardForceDarkModeChanged)
            },
            {
                "Connection", Bool("Stay awake", preferences.AlwaysStayAwake, OnAlwaysStayAwakeChanged),
                Bool("Restart polling", preferences.AutomaticallyRestartPollingThread, OnAutomaticallyRestartPollingThreadChanged),
                Bool("Connect through Wi-Fi", preferences.AutomaticallyConnectThroughWifi, OnAutomaticallyConnectThroughWifiChanged),
                Bool("Connect through USB", preferences.AutomaticallyConnectThroughUSB, OnAutomaticallyConnectThroughUSBChanged),
                Bool("Hide status bar", preferences.HideStatusBar, OnHideStatusBarChanged)
            },
            {
                "Trips", Enum("Trip continuation", preferences.TripContinuationTime, OnTripContinuationTimeChanged),
                Bool("Save trip statistics", preferences.SaveTripStatisticsToDatabase, OnSaveTripStatisticsToDatabaseChanged),
                Bool("Record while charging", preferences.RecordDataHistoryWhileCharging, OnRecordDataHistoryWhileChargingChanged)
            },
            { "Experimental", new StringPreference("Experimental features", () => preferences.ExperimentalFeatures.Value, OnExperimentalFeaturesChanged) },
        });
    }

    /// <summary>
    /// The getter closes over setting, so the switch reads setting.Value each time it asks.
    /// </summary>
    private static BooleanPreference Bool(string name, PreferenceSetting<bool> setting, Action<bool> changed) => new(name, () => setting.Value, changed);

    private static EnumPreference<T> Enum<T>(string name, PreferenceSetting<T> setting, Action<T> changed)
        where T : struct, System.Enum => new(name, () => setting.Value, changed);

    /// <summary>
    /// Writes the value straight into the setting, with no check.
    /// </summary>
    private static void Set<T>(T value, PreferenceSetting<T> setting) => setting.Value = value;

    /// <summary>
    /// Finds the PreferenceView only when Content is a ScrollView wrapping it. With any other
    /// content the request does nothing.
    /// </summary>
    private void HandleRefreshRequest() => ((Content as ScrollView)?.Content as PreferenceView)?.RefreshPreferences();
}
