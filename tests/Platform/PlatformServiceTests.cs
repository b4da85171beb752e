using System.Globalization;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using OBDFusion.Platforms;
using OBDFusion.Platforms.iOS;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Maui;
using OCTech.OBD2;
using OCTech.OBD2.Communications;
using OCTech.Utilities.Sensors;
using OCTech.Utilities.Services;
using UIKit;
using UserNotifications;

namespace OBDFusion.Tests;

public sealed class PlatformServiceTests : IDisposable
{
    readonly Elm327Simulator.Elm327Server server = new();
    readonly AppSession app;

    public PlatformServiceTests()
    {
        server.Start(0);
        app = new AppSession();
        Service<ScanToolSettings>().Port = server.Port;
        app.Send("tap OK");
    }

    public void Dispose()
    {
        app.Dispose();
        server.Stop();
    }

    T Service<T>() where T : notnull => app.Screen.Services.GetRequiredService<T>();

    static T OnUi<T>(Func<T> action) => Dispatcher.Main.Invoke(action);

    static bool Soon(Func<bool> condition) => SpinWait.SpinUntil(condition, 5000);

    static bool Tracked(string name, Func<IDictionary<string, string>, bool> match) =>
        Soon(() => Analytics.TrackedEvents.ToArray().Any(e => e.Name == name && match(e.Properties!)));

    [Fact]
    public async Task Analytics_records_connections_car_screen_pages_and_codes_while_allowed()
    {
        app.Send("tap Menu");
        Assert.True(Tracked("PageAppearing", p => p["Name"] == "MainFlyoutMenuPage"));
        var scanTool = Service<ScanTool>();
        await scanTool.ConnectAsync();
        Assert.True(Tracked("Connection", p => p["VehicleMake"] == "Chevrolet"));
        OnUi(() => { CarPlayHeadUnit.Connect(); return 0; });
        Assert.True(Tracked("CarScreenConnection", p => p["Name"] == "CarPlay"));
        Service<IAnalyticsService>().ReportTroubleCodes(await scanTool.ReadTroubleCodesAsync(), null!);
        Assert.True(Tracked("TroubleCodes", p => p["TroubleCodes"].Contains("P0301")));

        Service<OCTech.Utilities.Settings.Preferences>().Set("SendAnalyticsEnabled", false);
        Service<IAnalyticsService>().ReportEvent("Opted out");
        Assert.False(Tracked("Opted out", _ => true));
    }

    [Fact]
    public void Start_checks_the_licence_and_tells_the_versions_and_the_app()
    {
        Assert.True(Service<IApplicationLicenseValidator>() is { IsLicenseCheckComplete: true, IsLicensed: true });
        var compatibility = ActivatorUtilities.CreateInstance<OBDFusion.Services.CompatibilityService>(app.Screen.Services,
            Scripted.For<INavigationService>().Service, Scripted.For<OCTech.InAppPurchasing.Services.IInAppPurchaseService>().Service);
        Assert.Equal(Version.Parse(AppInfo.Current.VersionString), compatibility.PreviousVersion);
        var information = Service<IAppInformationService>();
        Assert.Equal(("OBD Fusion", "OCTech", true), (information.Name, information.CompanyBaseName, information.RunningPlatform(PlatformOSType.iOS)));
    }

    [Fact]
    public async Task Display_stays_on_while_connected_and_its_changes_reach_subscribers()
    {
        DeviceDisplay.Current.KeepScreenOn = false;
        var changes = 0;
        OnUi(() => { Service<IDeviceDisplayService>().DisplayInfoChanged += (_, _) => changes++; return 0; });
        await Service<ScanTool>().ConnectAsync();
        Assert.True(Soon(() => DeviceDisplay.Current.KeepScreenOn));
        await Service<ScanTool>().DisconnectAsync();
        Assert.True(Soon(() => !DeviceDisplay.Current.KeepScreenOn));
        DeviceDisplay.SetStandInDisplayInfo(new DisplayInfo(2532, 1170, 3, DisplayOrientation.Landscape, DisplayRotation.Rotation90));
        Assert.True(Soon(() => changes == 1));
    }

    [Fact]
    public async Task Device_services_work_on_the_platform()
    {
        var network = Service<INetworkConnectivityService>();
        var changed = 0;
        network.ConnectivityChanged += (_, _) => changed++;
        Connectivity.SetStandInNetwork(NetworkAccess.Local, ConnectionProfile.WiFi);
        Assert.False(network.HasInternetAccess);
        Connectivity.SetStandInNetwork(NetworkAccess.Internet, ConnectionProfile.WiFi);
        Assert.True(network.HasInternetAccess && Soon(() => changed == 2));

        await Microsoft.Maui.ApplicationModel.DataTransfer.Clipboard.SetTextAsync("P0301");
        Assert.True(Service<IClipboardService>().HasText);

        var store = Service<ISecureKeyValueStore>();
        await store.SetValueAsync("dropbox", "token");
        Assert.Equal("token", await store.GetValueAsync("dropbox"));
        Assert.True(store.RemoveValue("dropbox"));
        Assert.Null(await store.GetValueAsync("dropbox"));
    }

    [Fact]
    public async Task A_denied_permission_shows_the_platform_message()
    {
        var (dialog, script) = Scripted.For<IDialogService>();
        var permissions = (IPermissionService)ActivatorUtilities.CreateInstance(app.Screen.Services, typeof(App).Assembly.GetType("OBDFusion.Services.PermissionService")!, dialog);
        Permissions.SetStandInStatus<Permissions.Bluetooth>(PermissionStatus.Denied);
        Permissions.SetStandInStatus<Permissions.LocationWhenInUse>(PermissionStatus.Denied);
        try
        {
            Assert.Equal(PermissionResult.Denied, await permissions.GrantWithShowDialogAsync());
            Assert.Contains("Privacy & Security > Bluetooth", (string)script.Calls[0].Args[1]!);
            Assert.Equal(PermissionResult.Denied, await permissions.RequestPermissionAsync(typeof(Permissions.LocationWhenInUse), "Location", "To tag your trips."));
            Assert.Equal("To tag your trips.", script.Calls[1].Args[1]);
            Assert.Equal(PermissionStatus.Denied, (await permissions.CheckPermissionAsync(typeof(Permissions.LocationWhenInUse))).PermissionStatus);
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
        var sensors = Service<ISensorManagerService>();
        var readings = 0;
        sensors.OnMagnetometerReadingChanged = (_, _) => readings++;
        OnUi(() => { sensors.Start(SensorMeasuringDevice.Magnetometer, SensorMeasuringDevice.Accelerometer); return 0; });
        Assert.True(Soon(() => readings > 0));
        Assert.Equal("MagnetometeriOS", Magnetometer.Default.GetType().Name);
        OnUi(() => { sensors.Stop(); return 0; });
        Assert.False(Magnetometer.Default.IsMonitoring || Accelerometer.Default.IsMonitoring);
    }

    [Fact]
    public async Task Support_mail_carries_the_users_message_and_the_app()
    {
        Assert.True(await Service<CustomerSupportService>().ContactSupportAsync(new ContactSupportInformation { Message = "The gauges freeze." }));
        var mail = Email.Composed.Last();
        Assert.Equal([CustomerSupportService.SupportEmailAddress], mail.To);
        Assert.Contains("The gauges freeze.", mail.Body);
    }

    [Fact]
    public async Task iOS_pieces_present_notifications_native_alerts_and_safe_areas()
    {
        var center = UNUserNotificationCenter.Current;
        center.RequestAuthorization(UNAuthorizationOptions.Alert, (_, _) => { });
        center.AddNotificationRequest(UNNotificationRequest.FromIdentifier("alert", new UNMutableNotificationContent { Title = "RPM" }, null), null);
        UNNotification[] delivered = [];
        Assert.True(Soon(() => { center.GetDeliveredNotifications(n => delivered = n); return delivered is [{ PresentationOptions: not UNNotificationPresentationOptions.None }]; }));
        Assert.Equal(UNNotificationPresentationOptions.Alert | UNNotificationPresentationOptions.Sound | UNNotificationPresentationOptions.Badge, delivered[0].PresentationOptions);

        var confirmed = OnUi(() => AlertExtensions.ConfirmationAsync("Clear codes?", "The codes will be erased.", "Clear", "Keep", null));
        OnUi(() => UIAlertController.Presented!.Answer("Keep"));
        Assert.False(await confirmed);
        var choice = OnUi(() => AlertExtensions.ShowThreeButtonAlertAsync("Update", "A new version is out.", "Now", "Later", "Never"));
        OnUi(() => UIAlertController.Presented!.Answer("Later"));
        Assert.Equal(ThreeButtonAlertResult.Neutral, await choice);

        var page = new ContentPage();
        new Microsoft.Maui.Handlers.PageHandler().SetVirtualView(page);
        Assert.Same(Microsoft.Maui.SafeAreaEdges.All, page.SafeAreaEdges);
    }
}

public sealed class LanguageStartTests
{
    [Fact]
    public void Start_applies_the_language_the_user_chose()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("MAUI_APP_DATA_DIRECTORY", folder);
        Microsoft.Maui.Storage.Preferences.Default.Set("Culture", "fr-FR");
        try
        {
            using var screen = Microsoft.Maui.Platform.TextScreen.Start(MauiProgram.CreateMauiApp);
            Assert.Equal("1,5", Dispatcher.Main.Invoke(() => 1.5.ToString()));
        }
        finally
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
            Directory.Delete(folder, true);
        }
    }
}
