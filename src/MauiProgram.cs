using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Pages.Dashboards;
using OBDFusion.Pages.Settings.CarScreen;
using OBDFusion.Platforms;
using OCTech.AppCore.PIDs;
using OCTech.Utilities.Services;
using OCTech.Utilities.Sensors;
using OBDFusion.Controls;
using OBDFusion.Pages.Diagnostics;
using OBDFusion.Pages.Dashboards;
using OBDFusion.Pages.Main;
using OBDFusion.Pages.Monitors;
using OBDFusion.Services;
using OCTech.AppCore.Connection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Diagnostics;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Mvvm.ViewModels.Setup;
using OCTech.Mvvm.ViewModels.Monitors;
using OCTech.Mvvm.ViewModels.Customize;
using OCTech.Mvvm.ViewModels.Performance;
using OCTech.OBD2;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Services;
using OCTech.OBD2.Units;
using OCTech.Utilities.Settings;
using OCTech.Utilities.VehicleManagement;

namespace OBDFusion;

/// <summary>
/// Builds the app: its services, view models and pages.
/// </summary>
public static class MauiProgram
{
    /// <summary>Creates the app with its services registered.</summary>
    public static MauiApp CreateMauiApp() => CreateMauiApp(_ => { });

    /// <summary>Creates the app with its services registered, then <paramref name="configure"/>'s.</summary>
    public static MauiApp CreateMauiApp(Action<IServiceCollection> configure)
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();
        var services = builder.Services;
        services.AddSingleton<IErrorService, ErrorService>();
        services.AddSingleton<IPreferenceRepository, MauiPreferenceRepository>();
        services.AddSingleton<Preferences>();
        services.AddSingleton<IDeviceInformationService, DeviceInformationService>();
        services.AddSingleton(sp =>
        {
            var settings = new ScanToolSettings();
            sp.GetRequiredService<Preferences>().Bind(settings);
            return settings;
        });
        services.AddSingleton<IUnitSystemProvider>(sp => AppInformationCache.Instance.LoadFromPreferences(sp.GetRequiredService<Preferences>(), new UnitSystemProvider()));
        services.AddSingleton<ScanTool>();
        services.AddSingleton<IPIDMonitor, PIDMonitor>();
        services.AddTransient<VehicleEditorViewModel>();
        services.AddTransient<ManuallyAddVehicleViewModel>();
        services.AddTransient<UserDefinedPidsViewModel>();
        services.AddTransient<SetupAssistantUnitsViewModel>();
        services.AddTransient<IOnboardingUnitsViewModel, SetupAssistantUnitsViewModel>();
        services.AddTransient<SetupAssistantAdapterSelectionViewModel>();
        services.AddSingleton<LauncherPageManager, MauiLauncherPageManager>();
        services.AddSingleton<OpenPageService>();
        services.AddSingleton<LaunchPageService>();
        services.AddSingleton<MauiMainPageViewModel>();
        services.AddSingleton<MainPageViewModel>(sp => sp.GetRequiredService<MauiMainPageViewModel>());
        services.AddSingleton<MainFlyoutPage>();
        services.AddSingleton<MainPage>();
        services.AddTransient<TroubleCodesViewerViewModel>();
        services.AddTransient<FreezeFrameViewModel>();
        services.AddTransient<PIDValuesViewModel>();
        services.AddTransient<DiagnosticReportViewModel>();
        services.AddTransient<TroubleCodesPage>();
        services.AddTransient<FreezeFramePage>();
        services.AddTransient<PIDValuesPage>();
        services.AddTransient<DiagnosticReportPage>();
        services.AddTransient<IMReadinessViewModel>();
        services.AddTransient<OxygenSensorsViewModel>();
        services.AddTransient<OnBoardMonitoringViewModel>();
        services.AddTransient<VehicleInformationViewModel>();
        services.AddTransient(sp => new IMReadinessPage(sp.GetRequiredService<IMReadinessViewModel>(), sp.GetService<INavigationService>()!,
            sp.GetService<INotificationService>()!, sp.GetRequiredService<IErrorService>(), sp.GetService<IDispatcherService>()!, sp.GetService<ILoggerService>()!));
        services.AddTransient(sp => new OxygenSensorsPage(sp.GetRequiredService<OxygenSensorsViewModel>(), sp.GetService<INavigationService>()!,
            sp.GetService<INotificationService>()!, sp.GetRequiredService<IErrorService>(), sp.GetService<IDispatcherService>()!, sp.GetService<ILoggerService>()!));
        services.AddTransient(sp => new OnBoardMonitoringPage(sp.GetRequiredService<OnBoardMonitoringViewModel>(), sp.GetService<INavigationService>()!,
            sp.GetService<INotificationService>()!, sp.GetRequiredService<IErrorService>(), sp.GetService<IDispatcherService>()!, sp.GetService<ILoggerService>()!));
        services.AddTransient<VehicleInformationPage>();
        services.AddSingleton<PerformanceViewModel>();
        services.AddSingleton<QuarterMileViewModel>();
        services.AddSingleton<DeltaSpeedViewModel>();
        services.AddSingleton<QuarterMileDetailsViewModel>();
        services.AddSingleton<CustomizeHistoryViewModel>();
        services.AddTransient<CustomizeViewModel>();
        services.AddDashboards();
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
        configure(services);
        return builder.Build();
    }
}
