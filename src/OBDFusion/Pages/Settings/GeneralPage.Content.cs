using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings;

public sealed partial class GeneralPage
{
    private readonly GeneralPreferences preferences;

    /// <summary>
    /// Initializes a new instance of the <see cref="GeneralPage"/> class.
    /// </summary>
    public GeneralPage(Preferences store)
    {
        preferences = store.General;
        SetContent(new PreferencePage(Strings.General)
        {
            { Strings.Language, new LanguagePreference(preferences, App.Services!.GetService<IDialogService>()) },
            {
                "Gauges",
                new BooleanPreference("Show the needle's dot", () => preferences.GaugeShowHandleDot.Value, OnGaugeShowHandleDotChanged),
                new BooleanPreference("Show concentric circles", () => preferences.GaugeShowConcentricCircles.Value, OnGaugeShowConcentricCirclesChanged),
                new EnumPreference<OCTech.Utilities.Settings.Dashboards.DashboardGaugeSmoothing>("Smoothing", () => preferences.DashboardGaugeSmoothing.Value, OnDashboardGaugeSmoothingChanged),
                new BooleanPreference("Chill effect", () => preferences.UseChillEffect.Value, OnUseChillEffectChanged)
            },
            {
                "Dashboards",
                new EnumPreference<OCTech.Utilities.Settings.Dashboards.DashboardSnapToGridMode>("Snap to grid", () => preferences.DashboardSnapToGridMode.Value, OnDashboardSnapToGridModeChanged),
                new BooleanPreference("Dark mode", () => preferences.DashboardForceDarkMode.Value, OnDashboardForceDarkModeChanged)
            },
            {
                "Connection",
                new BooleanPreference("Stay awake", () => preferences.AlwaysStayAwake.Value, OnAlwaysStayAwakeChanged),
                new BooleanPreference("Restart polling", () => preferences.AutomaticallyRestartPollingThread.Value, OnAutomaticallyRestartPollingThreadChanged),
                new BooleanPreference("Connect through Wi-Fi", () => preferences.AutomaticallyConnectThroughWifi.Value, OnAutomaticallyConnectThroughWifiChanged),
                new BooleanPreference("Connect through USB", () => preferences.AutomaticallyConnectThroughUSB.Value, OnAutomaticallyConnectThroughUSBChanged),
                new BooleanPreference("Hide status bar", () => preferences.HideStatusBar.Value, OnHideStatusBarChanged)
            },
            {
                "Trips",
                new EnumPreference<OCTech.Utilities.TripManagement.TripContinuationTime>("Trip continuation", () => preferences.TripContinuationTime.Value, OnTripContinuationTimeChanged),
                new BooleanPreference("Save trip statistics", () => preferences.SaveTripStatisticsToDatabase.Value, OnSaveTripStatisticsToDatabaseChanged),
                new BooleanPreference("Record while charging", () => preferences.RecordDataHistoryWhileCharging.Value, OnRecordDataHistoryWhileChargingChanged)
            },
            { "Experimental", new StringPreference("Experimental features", () => preferences.ExperimentalFeatures.Value, OnExperimentalFeaturesChanged) },
        });
    }

    private static void Set<T>(T value, PreferenceSetting<T> setting) => setting.Value = value;

    private void HandleRefreshRequest() => ((Content as ScrollView)?.Content as PreferenceView)?.RefreshPreferences();
}
