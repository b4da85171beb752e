/*
 * Reacts to changes on the general settings screen. Each handler captures the new value and queues
 * work through TaskUtils.AddItem, so nothing is stored until the queued item runs. Most handlers
 * store the value into the matching preferences entry with Set; the experimental-features handler
 * passes its text to ExperimentalFeatures.Set instead. Every handler calls HandleRefreshRequest
 * last in the same queued item, so the refresh runs after the value has been stored. Two handlers
 * also write an information log entry between the store and the refresh.
 */
using Microsoft.Extensions.Logging;
using OBDFusion.Resources.Resx;
using OCTech.AppCore;
using OCTech.Utilities;
using OCTech.Utilities.Settings;
using OCTech.Utilities.Settings.Dashboards;
using OCTech.Utilities.TripManagement;
using OCTech.Graphing;
using GeneralPreferences = OCTech.Utilities.Settings.GeneralPreferences;

namespace OBDFusion.Pages.Settings;

public sealed partial class GeneralPage : PreferenceContentPage
{
    /// <summary>
    /// The toggle state is captured when the handler is called, so a later change queues a separate
    /// item with its own value.
    /// </summary>
    private void OnGaugeShowHandleDotChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.GaugeShowHandleDot);
        HandleRefreshRequest();
    });

    private void OnGaugeShowConcentricCirclesChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.GaugeShowConcentricCircles);
        HandleRefreshRequest();
    });

    private void OnExperimentalFeaturesChanged(string? value) => TaskUtils.AddItem(() =>
    {
        // A null value becomes an empty string before it reaches ExperimentalFeatures.Set. Only
        // that call is wrapped in SafeRun, and the refresh still follows it in the same item.
        OCTech.AppCore.TaskUtils.SafeRun(() => ExperimentalFeatures.Set(value ?? string.Empty));
        HandleRefreshRequest();
    });

    private void OnUseChillEffectChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.UseChillEffect);
        HandleRefreshRequest();
    });

    /// <summary>
    /// Enum-valued settings such as the snap-to-grid mode follow the same pattern: the value is
    /// stored, and then the page refreshes.
    /// </summary>
    private void OnDashboardSnapToGridModeChanged(DashboardSnapToGridMode value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.DashboardSnapToGridMode);
        HandleRefreshRequest();
    });

    private void OnDashboardGaugeSmoothingChanged(DashboardGaugeSmoothing value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.DashboardGaugeSmoothing);
        HandleRefreshRequest();
    });

    private void OnDashboardForceDarkModeChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.DashboardForceDarkMode);
        // The message is built with nameof, so it logs the member name DarkMode rather than the
        // new value. Only the logging is wrapped in SafeRun, not the Set or the refresh.
        OCTech.AppCore.TaskUtils.SafeRun(() => App.Logger.LogInformation($"{nameof(OCTech.Maui.ColorHelpers.DarkMode)} changed."));
        HandleRefreshRequest();
    });

    private void OnAlwaysStayAwakeChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.AlwaysStayAwake);
        HandleRefreshRequest();
    });

    private void OnAutomaticallyRestartPollingThreadChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.AutomaticallyRestartPollingThread);
        HandleRefreshRequest();
    });

    private void OnHideStatusBarChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.HideStatusBar);
        // As with dark mode, the logged text is the member name HideStatusBar, not the value that
        // was set.
        OCTech.AppCore.TaskUtils.SafeRun(() => App.Logger.LogInformation($"{nameof(App.HideStatusBar)} changed."));
        HandleRefreshRequest();
    });

    private void OnAutomaticallyConnectThroughWifiChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.AutomaticallyConnectThroughWifi);
        HandleRefreshRequest();
    });

    private void OnAutomaticallyConnectThroughUSBChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.AutomaticallyConnectThroughUSB);
        HandleRefreshRequest();
    });

    /// <summary>
    /// The trip continuation time is an enum value and is stored as is, with no range check in this
    /// handler.
    /// </summary>
    private void OnTripContinuationTimeChanged(TripContinuationTime value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.TripContinuationTime);
        HandleRefreshRequest();
    });

    private void OnSaveTripStatisticsToDatabaseChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.SaveTripStatisticsToDatabase);
        HandleRefreshRequest();
    });

    private void OnRecordDataHistoryWhileChargingChanged(bool value) => TaskUtils.AddItem(() =>
    {
        Set(value, preferences.RecordDataHistoryWhileCharging);
        HandleRefreshRequest();
    });
}
