/*
 * Exercises the iOS platform services through CarSession: analytics and its opt-out preference,
 * keeping the display on while connected, network status, the secure key store, permission
 * denials, sensors, the support mail, notifications, native alerts and applying a stored culture
 * at start. Most checks poll with Soon, because the services report on other threads or after a
 * delay. Tests that change process-wide permission or culture values restore them in finally
 * blocks. That way later tests start with granted permissions and the default culture.
 */
using System.Globalization;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using OBDFusion.Platforms;
using OBDFusion.Platforms.iOS;
using OCTech.AppCore.Primitives;
using OCTech.Maui;
using OCTech.Utilities.Sensors;
using UIKit;
using UserNotifications;

namespace OBDFusion.Tests;

public sealed class PlatformServiceTests
{
    /// <summary>
    /// Polls the condition until it holds or five seconds pass. On timeout it returns false, so
    /// Assert.True reports the failure.
    /// </summary>
    static bool Soon(Func<bool> condition) => SpinWait.SpinUntil(condition, 5000);

    /// <summary>
    /// On each poll it searches a snapshot of the tracked events taken with ToArray, matching the
    /// event name and testing its properties.
    /// </summary>
    static bool Tracked(string name, Func<IDictionary<string, string>, bool> match) =>
        Soon(() => Analytics.TrackedEvents.ToArray().Any(e => e.Name == name && match(e.Properties!)));

    [Fact]
    public async Task Analytics_records_connections_car_screen_pages_and_codes_while_allowed()
    {
        using var car = new CarSession();
        car.Send("tap Menu");
        Assert.True(Tracked("PageAppearing", p => p["Name"] == "MainFlyoutMenuPage"));
        // Connect returns the session, so the scan tool comes from the connected session. The
        // Connection event carries the vehicle's make.
        var scanTool = car.Connect().Get<ScanTool>();
        Assert.True(Tracked("Connection", p => p["VehicleMake"] == "Chevrolet"));
        // Ui needs a return value, hence the 0. The head unit connection runs on the UI thread.
        car.Ui(() => { CarPlayHeadUnit.Connect(); return 0; });
        Assert.True(Tracked("CarScreenConnection", p => p["Name"] == "CarPlay"));
        // The codes read from the connected car go straight to the analytics service, which tracks
        // them under TroubleCodes.
        car.Get<IAnalyticsService>().ReportTroubleCodes(await scanTool.ReadTroubleCodesAsync(), null!);
        Assert.True(Tracked("TroubleCodes", p => p["TroubleCodes"].Contains("P0301")));

        // With SendAnalyticsEnabled off, later events go untracked. Tracked then waits the full
        // five seconds and returns false.
        car.Get<OCTech.Utilities.Settings.Preferences>().Set("SendAnalyticsEnabled", false);
        car.Get<IAnalyticsService>().ReportEvent("Opted out");
        Assert.False(Tracked("Opted out", _ => true));
    }

    [Fact]
    public async Task Display_stays_on_while_connected_and_its_changes_reach_subscribers()
    {
        using var car = new CarSession();
        // Starting from false ensures the later true comes from the connection.
        DeviceDisplay.Current.KeepScreenOn = false;
        var changes = 0;
        EventHandler other = (_, _) => { };
        // A second handler is added and then removed, so only the counting handler remains. Each
        // display change then adds exactly one.
        car.Ui(() => { var display = car.Get<IDeviceDisplayService>(); display.DisplayInfoChanged += (_, _) => changes++; display.DisplayInfoChanged += other; display.DisplayInfoChanged -= other; return 0; });
        car.Connect();
        Assert.True(Soon(() => DeviceDisplay.Current.KeepScreenOn));
        await car.Get<ScanTool>().DisconnectAsync();
        Assert.True(Soon(() => !DeviceDisplay.Current.KeepScreenOn));
        // Two successive display changes, landscape and then portrait, must reach the subscriber
        // as two events.
        DeviceDisplay.SetStandInDisplayInfo(new DisplayInfo(2532, 1170, 3, DisplayOrientation.Landscape, DisplayRotation.Rotation90));
        DeviceDisplay.SetStandInDisplayInfo(new DisplayInfo(1170, 2532, 3, DisplayOrientation.Portrait, DisplayRotation.Rotation0));
        Assert.True(Soon(() => changes == 2));
    }

    [Fact]
    public async Task Device_services_work_on_the_platform()
    {
        using var car = new CarSession();
        var network = car.Get<INetworkConnectivityService>();
        var changed = 0;
        network.ConnectivityChanged += (_, _) => changed++;
        // Local access on WiFi does not count as internet access. The two network changes raise
        // ConnectivityChanged twice, which gives changed == 2.
        Connectivity.SetStandInNetwork(NetworkAccess.Local, ConnectionProfile.WiFi);
        Assert.False(network.HasInternetAccess);
        Connectivity.SetStandInNetwork(NetworkAccess.Internet, ConnectionProfile.WiFi);
        Assert.True(network.HasInternetAccess && Soon(() => changed == 2));

        // The key store round-trips a value. RemoveValue reports true for the stored key, and a
        // removed key reads back as null.
        var store = car.Get<ISecureKeyValueStore>();
        await store.SetValueAsync("dropbox", "token");
        Assert.Equal("token", await store.GetValueAsync("dropbox"));
        Assert.True(store.RemoveValue("dropbox"));
        Assert.Null(await store.GetValueAsync("dropbox"));
    }

    [Fact]
    public async Task A_denied_permission_shows_the_platform_message_or_the_rationale()
    {
        using var car = new CarSession();
        var permissions = car.Get<IPermissionService>();
        // Both permissions are denied before the requests and set back to granted in finally,
        // because these values outlast the session.
        Permissions.SetStandInStatus<Permissions.Bluetooth>(PermissionStatus.Denied);
        Permissions.SetStandInStatus<Permissions.LocationWhenInUse>(PermissionStatus.Denied);
        try
        {
            // With Bluetooth denied, the combined request returns Denied and shows the message
            // pointing to Bluetooth privacy settings. That message must be dismissed before the
            // next dialog.
            Assert.Equal(PermissionResult.Denied, await permissions.GrantWithShowDialogAsync());
            car.WaitFor("Privacy & Security > Bluetooth");
            car.Send("tap OK");
            // The request starts without being awaited, because it waits on the rationale dialog.
            // Once OK is tapped it completes as Denied, bounded by CarSession.Timeout.
            var location = permissions.RequestPermissionAsync(typeof(Permissions.LocationWhenInUse), "Location", "To tag your trips.");
            car.WaitFor("To tag your trips.");
            car.Send("tap OK");
            Assert.Equal(PermissionResult.Denied, await location.WaitAsync(CarSession.Timeout));
            Assert.Equal(PermissionStatus.Denied, (await permissions.CheckPermissionAsync(typeof(Permissions.LocationWhenInUse))).PermissionStatus);
            // Notification permission is not denied here, so its request still returns Granted.
            Assert.Equal(PermissionResult.Granted, await permissions.RequestPermissionAsync(PermissionType.ShowNotification));
        }
        finally
        {
            Permissions.SetStandInStatus<Permissions.Bluetooth>(PermissionStatus.Granted);
            Permissions.SetStandInStatus<Permissions.LocationWhenInUse>(PermissionStatus.Granted);
        }
    }

    [Fact]
    public void Sensors_forward_readings_until_stopped_with_the_magnetometer_on_CoreMotion()
    {
        using var car = new CarSession();
        var sensors = car.Get<ISensorManagerService>();
        var readings = 0;
        // Only magnetometer readings are counted. The accelerometer is started too, so the check
        // after Stop covers both.
        sensors.OnMagnetometerReadingChanged = (_, _) => readings++;
        car.Ui(() => { sensors.Start(SensorMeasuringDevice.Magnetometer, SensorMeasuringDevice.Accelerometer); return 0; });
        Assert.True(Soon(() => readings > 0));
        // By its type name, the default magnetometer is the iOS implementation.
        Assert.Equal("MagnetometeriOS", Magnetometer.Default.GetType().Name);
        car.Ui(() => { sensors.Stop(); return 0; });
        Assert.False(Magnetometer.Default.IsMonitoring || Accelerometer.Default.IsMonitoring);
    }

    [Fact]
    public async Task Support_mail_carries_the_users_message_and_the_app()
    {
        using var car = new CarSession();
        // ContactSupportAsync returns true once the mail is composed. The last composed mail goes
        // to SupportEmailAddress and its body holds the user's message.
        Assert.True(await car.Get<CustomerSupportService>().ContactSupportAsync(new ContactSupportInformation { Message = "The gauges freeze." }));
        var mail = Email.Composed.Last();
        Assert.Equal([CustomerSupportService.SupportEmailAddress], mail.To);
        Assert.Contains("The gauges freeze.", mail.Body);
    }

    [Fact]
    public async Task iOS_pieces_present_notifications_native_alerts_and_safe_areas()
    {
        using var car = new CarSession();
        var center = UNUserNotificationCenter.Current;
        // A request with a null trigger is delivered at once. The poll waits until the delivered
        // notification has presentation options set.
        center.RequestAuthorization(UNAuthorizationOptions.Alert, (_, _) => { });
        center.AddNotificationRequest(UNNotificationRequest.FromIdentifier("rpm", new UNMutableNotificationContent { Title = "RPM" }, null), null);
        UNNotification? delivered = null;
        Assert.True(Soon(() => { center.GetDeliveredNotifications(n => delivered = n.LastOrDefault(d => d.Request.Identifier == "rpm")); return delivered is { PresentationOptions: not UNNotificationPresentationOptions.None }; }));
        Assert.Equal(UNNotificationPresentationOptions.Alert | UNNotificationPresentationOptions.Sound | UNNotificationPresentationOptions.Badge, delivered!.PresentationOptions);

        // The alert task is created on the UI thread and awaited only after a button is answered,
        // since it completes only when a button is chosen.
        var confirmed = car.Ui(() => AlertExtensions.ConfirmationAsync("Clear codes?", "The codes will be erased.", "Clear", "Keep", null));
        car.Ui(() => UIAlertController.Presented!.Answer("Keep"));
        Assert.False(await confirmed);
        var choice = car.Ui(() => AlertExtensions.ShowThreeButtonAlertAsync("Update", "A new version is out.", "Now", "Later", "Never"));
        car.Ui(() => UIAlertController.Presented!.Answer("Later"));
        // Later is the third button passed in, and it maps to Neutral.
        Assert.Equal(ThreeButtonAlertResult.Neutral, await choice);

        var page = new ContentPage();
        // Once a handler is attached, the page's SafeAreaEdges must be All.
        new Microsoft.Maui.Handlers.PageHandler().SetVirtualView(page);
        Assert.Same(Microsoft.Maui.SafeAreaEdges.All, page.SafeAreaEdges);
    }

    [Fact]
    public void Start_applies_the_language_the_user_chose()
    {
        // Builds its own app in a fresh data directory instead of using CarSession, so the stored
        // Culture preference is what start reads.
        var folder = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("MAUI_APP_DATA_DIRECTORY", folder);
        Microsoft.Maui.Storage.Preferences.Default.Set("Culture", "fr-FR");
        try
        {
            using var screen = Microsoft.Maui.Platform.TextScreen.Start(MauiProgram.CreateMauiApp);
            // With fr-FR applied on the main thread, 1.5 formats with a comma as 1,5.
            Assert.Equal("1,5", Dispatcher.Main.Invoke(() => 1.5.ToString()));
        }
        finally
        {
            // The default cultures are process-wide, so they are reset to null for the tests that
            // follow.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
            Directory.Delete(folder, true);
        }
    }
}
