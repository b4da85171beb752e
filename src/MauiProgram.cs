using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Pages.Dashboards;
using OBDFusion.Pages.Settings.CarScreen;
using OBDFusion.Platforms;
using OCTech.AppCore.PIDs;
using OCTech.Utilities.Services;
using OCTech.Utilities.Sensors;
using OCTech.Utilities.VehicleManagement;
using OBDFusion.Controls;
using OBDFusion.Pages.Main;
using OBDFusion.Services;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.OBD2;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Services;
using OCTech.OBD2.Units;
using OCTech.Utilities.Settings;

namespace OBDFusion;

/// <summary>
/// Builds the app: its services, view models and pages.
/// </summary>
public static class MauiProgram
{
    /// <summary>Creates the app with its services registered.</summary>
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();
        var services = builder.Services;
        services.AddSingleton<IErrorService, ErrorService>();
        services.AddSingleton<IPreferenceRepository, MauiPreferenceRepository>();
        services.AddSingleton<Preferences>();
        services.AddSingleton<IDeviceInformationService, DeviceInformationService>();
        services.AddSingleton<ScanToolSettings>();
        services.AddSingleton<IUnitSystemProvider, UnitSystemProvider>();
        services.AddSingleton<ScanTool>();
        services.AddSingleton<IPIDMonitor, PIDMonitor>();
        services.AddSingleton<LauncherPageManager, MauiLauncherPageManager>();
        services.AddSingleton<OpenPageService>();
        services.AddSingleton<LaunchPageService>();
        services.AddSingleton<MauiMainPageViewModel>();
        services.AddSingleton<MainPageViewModel>(sp => sp.GetRequiredService<MauiMainPageViewModel>());
        services.AddSingleton<MainFlyoutPage>();
        services.AddSingleton<MainPage>();
        services.AddSingleton<IMessenger, WeakReferenceMessenger>();
        services.AddSingleton<IMainThreadService, MainThreadService>();
        services.AddSingleton<IAnalyticsService, AnalyticsService>();
        services.AddSingleton<IApplicationLicenseValidator, ApplicationLicenseValidator>();
        services.AddSingleton<IAppInformationService, AppInformationService>();
        services.AddSingleton(VersionTracking.Default);
        services.AddSingleton<ICompatibilityService, CompatibilityService>();
        services.AddSingleton<IDeviceDisplayService, DeviceDisplayService>();
        services.AddSingleton<IClipboardService, MauiClipboardService>();
        services.AddSingleton<INetworkConnectivityService, NetworkConnectivityService>();
        services.AddSingleton<IPermissionService, PermissionService>();
        services.AddSingleton<IPlatformDeviceSignatureProvider, PlatformDeviceSignatureProvider>();
        services.AddSingleton<ISensorManagerService, SensorManagerService>();
        services.AddSingleton<ISecureKeyValueStore, SecureKeyValueStore>();
        services.AddSingleton<CustomerSupportService, MauiCustomerSupportService>();
        services.AddSingleton<GeneralPreferences>();
        services.AddSingleton<IFilePathService, FilePathService>();
        services.AddSingleton<IVehicleManagementService, VehicleManagementService>();
        services.AddSingleton<IEnhancedDiagnosticService, EnhancedDiagnosticService>();
        services.AddSingleton<ILicenseService, LicenseService>();
        services.AddSingleton<IScanToolHelperService, ScanToolHelperService>();
        services.AddSingleton<IUserInitiatedActionHandler, UserInitiatedActionHandler>();
        services.AddSingleton<ILoggableItemSupportService, LoggableItemSupportService>();
        services.AddSingleton<ICarScreenService, CarScreenService>();
        services.AddTransient<ModalCarScreenSurfaceViewModel>();
        services.AddTransient<CarScreenViewModel>();
        services.AddTransient<CarScreenScreensViewModel>();
        services.AddTransient<CarScreenConfigurationViewModel>();
        services.AddTransient<CarScreenPage>();
        services.AddTransient<CarScreenScreensPage>();
        services.AddTransient<CarScreenConfigurationPage>();
        Handlers.Customize();
        return builder.Build();
    }
}
