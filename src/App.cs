/*
 * The app object copies the DI container and a few services it resolves into static properties, so
 * pages and static helpers can reach them without injection. The statics stay null until the
 * constructor runs. OnStart then wires startup services in order: navigation, analytics, the
 * license check, language, the car screen alert handler and the Bluetooth LE device picker, then
 * the iOS platform start on iOS. CreateWindow builds the flyout shell around the singleton main
 * page, and Quit disconnects the CarPlay head unit before the base shutdown.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OCTech.Utilities.Settings;
using OBDFusion.Pages.Main;
using OCTech.AppCore.Services;

namespace OBDFusion;

/// <summary>
/// The application: holds the services the pages reach statically, and opens the main window with the flyout menu and the main menu.
/// </summary>
public sealed class App : Application
{
    public App(IServiceProvider services)
    {
        Services = services;
        ErrorService = services.GetRequiredService<IErrorService>();
        Preferences = services.GetRequiredService<Preferences>();
        Logger = services.GetRequiredService<ILogger<App>>();
        Resources.MergedDictionaries.Add(new OBDFusion.Resources.Styles.ExplicitStyles());
    }

    public static IServiceProvider? Services { get; private set; }

    public static IErrorService? ErrorService { get; private set; }

    public static Preferences? Preferences { get; private set; }

    public static ILogger? Logger { get; private set; }

    /// <summary>
    /// The comparison with true turns a missing Preferences or an unset value into false.
    /// </summary>
    public static bool HideStatusBar => Preferences?.General.HideStatusBar.Value == true;

    /// <summary>
    /// Dispatching puts the callback on the UI thread; a null callback is skipped, and Current must
    /// already be set.
    /// </summary>
    public static void LoadFeatures(OCTech.AppCore.CarScreen.ApplicationContext context) => Current!.Dispatcher.Dispatch(() => context.CarScreenSetConfigurationMenusCallback?.Invoke());

    protected override void OnStart()
    {
        OBDFusion.Services.Extensions.NavigationServiceExtensions.Initialize(Services!.GetRequiredService<INavigationService>(), this);
        Services!.GetRequiredService<IAnalyticsService>().Initialize();
        Services!.GetRequiredService<IApplicationLicenseValidator>().PerformLicenseCheck();
        OBDFusion.Services.UIHelper.SetLanguage(Services!.GetRequiredService<OCTech.Utilities.Settings.GeneralPreferences>());
        Services!.GetRequiredService<ICarScreenService>().SetAlertHandler(new OBDFusion.Platforms.iOS.ConnectedCarScreenAlertHandler());
        // Resolving the service here creates the singleton at start rather than on first use.
        Services!.GetRequiredService<IDeviceDisplayService>();
        // The manager calls this each time it needs a device, so every pick shows the dialog
        // again.
        OCTech.OBD2.Communications.Drivers.BluetoothLE.BluetoothLEManager.Instance.DevicePicker = async () => await Services!.GetRequiredService<IDialogService>().DisplayBluetoothLEAsync();
        if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
        {
            OBDFusion.Platforms.iOS.IosPlatform.Start(Services!, Microsoft.Maui.Platform.TextScreen.Arguments);
        }
    }

    public override void Quit()
    {
        OBDFusion.Platforms.iOS.CarPlayHeadUnit.Disconnect();
        base.Quit();
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        var flyoutPage = Services!.GetRequiredService<MainFlyoutPage>();
        // ActivatorUtilities passes flyoutPage as an extra constructor argument and fills the
        // remaining parameters from the container.
        flyoutPage.Flyout = ActivatorUtilities.CreateInstance<MainFlyoutMenuPage>(Services!, flyoutPage);
        // MainPage is wrapped in a NavigationPage so pages pushed from it get a back stack.
        flyoutPage.Detail = new NavigationPage(Services!.GetRequiredService<MainPage>());
        return new Window(flyoutPage);
    }
}
