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
using OBDFusion.Pages.Diagnostics;
using OBDFusion.Pages.Dashboards;
using OBDFusion.Pages.Main;
using OBDFusion.Pages.Monitors;
using OBDFusion.Services;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Diagnostics;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Mvvm.ViewModels.Monitors;
using OCTech.Mvvm.ViewModels.Customize;
using OCTech.Mvvm.ViewModels.Performance;
using OBDFusion.Pages.Logs;
using OBDFusion.Maps;
using OBDFusion.Maps.Handlers;
using OBDFusion.Pages.Maps;
using OBDFusion.Pages.Trips;
using OCTech.Core.Logging;
using OCTech.Mvvm.ViewModels.Logs;
using OCTech.Mvvm.ViewModels.Logs.DataLogging;
using OCTech.Mvvm.ViewModels.Logs.Graphing;
using OCTech.Mvvm.ViewModels.Maps;
using OCTech.Mvvm.ViewModels.Trips;
using OCTech.OBD2;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Services;
using OCTech.OBD2.Units;
using OCTech.Utilities.Logging;
using OCTech.Utilities.Services;
using OCTech.Utilities.Settings;
using OCTech.Utilities.TripManagement;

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
        services.AddSingleton<IDirectoryService, DirectoryService>();
        services.AddSingleton<IMessageLogService, MessageLogService>();
        services.AddSingleton<IPlatformLocationProvider>(sp => new AppleLocationProvider(sp.GetService<IMainThreadService>()!, sp.GetRequiredService<IMessageLogService>()));
        services.AddSingleton(sp => new GeoLocationService(sp.GetRequiredService<IPlatformLocationProvider>()));
        services.AddSingleton<GeoLocationServiceBase>(sp => sp.GetRequiredService<GeoLocationService>());
        services.AddSingleton<IMapLocationProvider>(sp => sp.GetRequiredService<GeoLocationService>());
        services.AddSingleton<LoggingManager>();
        services.AddSingleton<DataLoggingPlaybackViewModel>(sp => sp.GetRequiredService<MauiMainPageViewModel>());
        services.AddTransient<LogFilesViewModel>();
        services.AddTransient<LogFileDetailsViewModel>();
        services.AddTransient<DataLogFileDetailsViewModel>();
        services.AddTransient<MessagesViewModel>();
        services.AddSingleton<GraphsViewModel>();
        services.AddTransient<EditGraphViewModel>();
        services.AddSingleton<GraphConfigurationViewModel>();
        services.AddTransient<LogsPage>();
        services.AddTransient<LogFilesPage>();
        services.AddTransient<GraphsPage>();
        services.AddTransient<MessagesPage>();
        services.AddSingleton<TripManager>();
        services.AddSingleton<ITripManager>(sp => sp.GetRequiredService<TripManager>());
        services.AddSingleton<TripService>();
        services.AddTransient<TripCollectionViewModel>();
        services.AddTransient<TripStatisticsViewModel>();
        services.AddTransient<TripMeterViewModel>();
        services.AddTransient<TripFilterViewModel>();
        services.AddSingleton<TripEventSelectionViewModel>();
        services.AddTransient<TripTagSelectorViewModel>();
        services.AddTransient<MapsViewModel>();
        services.AddTransient<TripsPage>();
        services.AddTransient<TripCollectionPage>();
        services.AddTransient<TripStatisticsPage>();
        services.AddTransient<TripMeterPage>();
        services.AddTransient<MapsPage>();
        builder.ConfigureMauiHandlers(handlers => handlers.AddHandler<OMap, CustomMapHandler>());
        Handlers.Customize();
        configure(services);
        var app = builder.Build();
        app.Services.GetRequiredService<IMessageLogService>();
        app.Services.GetRequiredService<LoggingManager>();
        app.Services.GetRequiredService<TripManager>();
        return app;
    }
}
