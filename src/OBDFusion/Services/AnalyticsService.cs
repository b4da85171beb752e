/*
 * Sends usage events to App Center Analytics and starts App Center crash reporting, all gated by a
 * user preference. Initialize must run first. It switches the preference off when no API key
 * credential exists. Only when collection is enabled does it start App Center and hook the scan
 * tool connect, car screen connection and page appearing events. Every event path rechecks the
 * preference when it sends, so turning it off later stops tracking without unsubscribing anything.
 * Tracking calls run on thread pool tasks, and the public report methods return without waiting
 * for them.
 */
namespace OBDFusion.Services;

using System.Text.Json;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.TroubleCodes;
using OCTech.Utilities.Settings;
using OCTech.Utilities.VehicleManagement;

public sealed class AnalyticsService : IAnalyticsService
{
    /// <summary>
    /// Read once, when the type initializes; a null result makes Initialize turn the analytics
    /// preference off.
    /// </summary>
    static readonly string AppCenterKey = CredentialManager.GetCredential("AppCenterApiKey");

    readonly ScanTool scanTool;
    readonly Preferences preferences;
    readonly ICarScreenService carScreenService;
    readonly IErrorService errorService;

    bool isInitialized;

    public AnalyticsService(ScanTool scanTool, Preferences preferences,
        ICarScreenService carScreenService, IErrorService errorService)
    {
        this.scanTool = scanTool;
        this.preferences = preferences;
        this.carScreenService = carScreenService;
        this.errorService = errorService;
    }

    /// <summary>
    /// Read from preferences on every call, so each handler sees the current setting rather than
    /// the value it had when Initialize ran.
    /// </summary>
    public bool ShouldCollectAnalytics => this.preferences.Get(PreferenceConstants.SendAnalyticsEnabled,
        PreferenceConstants.DefaultSendAnalyticsEnabled);

    public void Initialize()
    {
        if (AppCenterKey == null)
        {
            // Key not present, disable reporting.
            this.preferences.Set(PreferenceConstants.SendAnalyticsEnabled, false);
        }

        // When collection is off, nothing is started or subscribed, so enabling the preference
        // later has no effect until Initialize runs again.
        if (!this.ShouldCollectAnalytics)
        {
            return;
        }

        this.isInitialized = true;

        // Hooks scan tool connect results before App Center starts; the handler rechecks the
        // preference itself each time it fires.
        this.BeginReportConnectionInformation();

        AppCenter.Start(AppCenterKey, typeof(Analytics), typeof(Crashes));

        this.carScreenService.IsConnectedChanged += this.CarScreenServiceOnIsConnectedChanged;

        Application.Current!.PageAppearing += this.Application_PageAppearing;
    }

    void BeginReportConnectionInformation()
    {
        this.scanTool.ConnectResultObtained += async (_, _) =>
        {
            if (!this.ShouldCollectAnalytics)
            {
                return;
            }

            // Sends make, protocol and VIN on a thread pool task; protocol is null when the scan
            // tool has no adapter connection state.
            await Task.Run(() => Analytics.TrackEvent("Connection",
                new Dictionary<string, string>
                {
                    ["VehicleMake"] = this.scanTool.VehicleMake,
                    ["VehicleProtocol"] = this.scanTool.AdapterConnectionState?.Protocol.Protocol,
                    ["VehicleVIN"] = this.scanTool.VehicleVIN
                }));
        };
    }

    async void CarScreenServiceOnIsConnectedChanged(object sender, BoolEventArgs e)
    {
        if (!this.ShouldCollectAnalytics)
        {
            return;
        }

        // Only transitions to connected are tracked; disconnects send nothing.
        if (e.Value)
        {
            await Task.Run(() => Analytics.TrackEvent("CarScreenConnection",
                new Dictionary<string, string>
                {
                    ["Name"] = this.carScreenService.Name
                }));
        }
    }

    async void Application_PageAppearing(object sender, Page page)
    {
        if (!this.ShouldCollectAnalytics)
        {
            return;
        }

        // Uses the page's runtime type name, so each page class reports under its own name.
        var pageName = page.GetType().Name;

        await Task.Run(() => Analytics.TrackEvent("PageAppearing",
            new Dictionary<string, string>
            {
                ["Name"] = pageName
            }));
    }

    public void ReportTroubleCodes(TroubleCodeGroup troubleCodes, Vehicle vehicle)
    {
        // Fire-and-forget: the caller returns at once, and both the preference check and the JSON
        // serialization of the codes run on the background task. A null vehicle sends a null
        // Vehicle value.
        _ = Task.Run(() =>
        {
            if (!this.ShouldCollectAnalytics)
            {
                return;
            }

            Analytics.TrackEvent("TroubleCodes",
                new Dictionary<string, string>
                {
                    ["Vehicle"] = vehicle?.Name,
                    ["TroubleCodes"] = JsonSerializer.Serialize(troubleCodes)
                });
        });
    }

    /// <summary>
    /// The parameters may be omitted; they reach TrackEvent exactly as given, null included.
    /// </summary>
    public void ReportEvent(string eventName, IDictionary<string, string> eventParameters = null)
    {
        _ = Task.Run(() =>
        {
            if (!this.ShouldCollectAnalytics)
            {
                return;
            }

            Analytics.TrackEvent(eventName, eventParameters);
        });
    }
}
