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
    private void OnGaugeShowHandleDotChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.GaugeShowHandleDot);
        HandleRefreshRequest();
    });

    private void OnGaugeShowConcentricCirclesChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.GaugeShowConcentricCircles);
        HandleRefreshRequest();
    });

    private void OnExperimentalFeaturesChanged(string? x) => TaskUtils.AddItem(() =>
    {
        OCTech.AppCore.TaskUtils.SafeRun(() => ExperimentalFeatures.Set(x ?? string.Empty));
        HandleRefreshRequest();
    });

    private void OnUseChillEffectChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.UseChillEffect);
        HandleRefreshRequest();
    });

    private void OnDashboardSnapToGridModeChanged(DashboardSnapToGridMode x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.DashboardSnapToGridMode);
        HandleRefreshRequest();
    });

    private void OnDashboardGaugeSmoothingChanged(DashboardGaugeSmoothing x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.DashboardGaugeSmoothing);
        HandleRefreshRequest();
    });

    private void OnDashboardForceDarkModeChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.DashboardForceDarkMode);
        OCTech.AppCore.TaskUtils.SafeRun(() => App.Logger.LogInformation($"{nameof(OCTech.Maui.ColorHelpers.DarkMode)} changed."));
        HandleRefreshRequest();
    });

    private void OnAlwaysStayAwakeChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.AlwaysStayAwake);
        HandleRefreshRequest();
    });

    private void OnAutomaticallyRestartPollingThreadChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.AutomaticallyRestartPollingThread);
        HandleRefreshRequest();
    });

    private void OnHideStatusBarChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.HideStatusBar);
        OCTech.AppCore.TaskUtils.SafeRun(() => App.Logger.LogInformation($"{nameof(App.HideStatusBar)} changed."));
        HandleRefreshRequest();
    });

    private void OnAutomaticallyConnectThroughWifiChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.AutomaticallyConnectThroughWifi);
        HandleRefreshRequest();
    });

    private void OnAutomaticallyConnectThroughUSBChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.AutomaticallyConnectThroughUSB);
        HandleRefreshRequest();
    });

    private void OnTripContinuationTimeChanged(TripContinuationTime x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.TripContinuationTime);
        HandleRefreshRequest();
    });

    private void OnSaveTripStatisticsToDatabaseChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.SaveTripStatisticsToDatabase);
        HandleRefreshRequest();
    });

    private void OnRecordDataHistoryWhileChargingChanged(bool x) => TaskUtils.AddItem(() =>
    {
        Set(x, preferences.RecordDataHistoryWhileCharging);
        HandleRefreshRequest();
    });
}
