/*
 * Builds the MAUI app by registering the App type and the services, view models and pages, most of
 * them as singletons. Several interfaces are mapped through factories onto one concrete singleton,
 * so each key returns the same instance. A reflection scan then adds every remaining concrete Page
 * subclass or class named *ViewModel as transient, without replacing earlier registrations. The
 * caller's configure action runs last, before Build. Afterwards a few singletons are resolved at
 * once so they start working at launch, and the adapter settings are applied.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using OBDFusion.Pages.Dashboards;
using OBDFusion.Platforms;
using OCTech.AppCore.PIDs;
using OCTech.Utilities.Services;
using OCTech.Utilities.Sensors;
using OBDFusion.Controls;
using OBDFusion.Pages.Diagnostics;
using OBDFusion.Pages.Main;
using OCTech.AppCore.Alerts;
using OCTech.InAppPurchasing.Services;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Mvvm.ViewModels.Settings.Appearance;
using OCTech.Mvvm.ViewModels.Settings.Extras;
using OCTech.Utilities.Sync;
using OCTech.Utilities.TripManagement;
using OBDFusion.Pages.Monitors;
using OBDFusion.Services;
using OCTech.AppCore.Connection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Dialogs;
using OCTech.Mvvm.ViewModels.Enhanced;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Mvvm.ViewModels.Selection;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Mvvm.ViewModels.Support;
using OCTech.Mvvm.ViewModels.Trips;
using OCTech.Mvvm.ViewModels.Setup;
using OCTech.Mvvm.ViewModels.Monitors;
using OCTech.Mvvm.ViewModels.Customize;
using OCTech.Mvvm.ViewModels.Performance;
using OBDFusion.Maps;
using OBDFusion.Maps.Handlers;
using OBDFusion.Pages.Trips;
using OCTech.Core.Logging;
using OCTech.Mvvm.ViewModels.Logs.DataLogging;
using OCTech.Mvvm.ViewModels.Logs.Graphing;
using OCTech.Mvvm.ViewModels.Trips;
using OCTech.OBD2;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Services;
using OCTech.OBD2.Units;
using OCTech.Utilities.Logging;
using OCTech.Utilities.Settings;
using OCTech.Utilities.VehicleManagement;

namespace OBDFusion;

/// <summary>
/// Builds the app: its services, view models and pages.
/// </summary>
public static class MauiProgram
{
    /// <summary>
    /// The empty action gives the same container with no extra registrations.
    /// </summary>
    public static MauiApp CreateMauiApp() => CreateMauiApp(_ => { });

    /// <summary>
    /// configure runs after every built-in registration, and plain single resolution returns the
    /// last registration of a type, so the caller can replace services, for example with test
    /// doubles.
    /// </summary>
    public static MauiApp CreateMauiApp(Action<IServiceCollection> configure)
    {
        var builder = MauiApp.CreateBuilder();
        builder.UseMauiApp<App>();
        var services = builder.Services;
        services.AddSingleton<IErrorService, ErrorService>();
        services.AddSingleton<IPreferenceRepository, MauiPreferenceRepository>();
        services.AddSingleton<Preferences>();
        services.AddSingleton<IDeviceInformationService, DeviceInformationService>();
        // The settings object goes through Preferences.Bind before any consumer receives it, and
        // it is built once because it is a singleton.
        services.AddSingleton(sp =>
        {
            var settings = new ScanToolSettings();
            sp.GetRequiredService<Preferences>().Bind(settings);
            return settings;
        });
        // The provider comes from AppInformationCache.Instance, which is given the preferences and
        // a fresh UnitSystemProvider to load into.
        services.AddSingleton<IUnitSystemProvider>(sp => AppInformationCache.Instance.LoadFromPreferences(sp.GetRequiredService<Preferences>(), new UnitSystemProvider()));
        services.AddSingleton<ScanTool>();
        services.AddSingleton<IPIDMonitor, PIDMonitor>();
        services.AddTransient<IOnboardingUnitsViewModel, SetupAssistantUnitsViewModel>();
        services.AddTransient<IOnboardingVehicleViewModel, SetupAssistantConnectionViewModel>();
        services.AddSingleton<LauncherPageManager, MauiLauncherPageManager>();
        services.AddSingleton<OpenPageService>();
        services.AddSingleton<LaunchPageService>();
        services.AddSingleton<MauiMainPageViewModel>();
        // The factory makes MainPageViewModel return the same MauiMainPageViewModel instance; a
        // type-to-type registration would create a second instance.
        services.AddSingleton<MainPageViewModel>(sp => sp.GetRequiredService<MauiMainPageViewModel>());
        services.AddSingleton<MainFlyoutPage>();
        services.AddSingleton<MainPage>();
        services.AddSingleton<INavigationService, NavigationService>();
        services.AddSingleton<IDialogService, DialogService>();
        services.AddSingleton<INotificationService, NotificationService>();
        // Transient: each consumer gets its own awaiter.
        services.AddTransient<IPageAppearingAwaiter, PageAppearingAwaiter>();
        // GetRequiredService throws at resolve time if the view model or error service is not
        // registered; the other four arguments use GetService, which returns null when the service
        // is absent. The two pages below follow the same pattern.
        services.AddTransient(sp => new IMReadinessPage(sp.GetRequiredService<IMReadinessViewModel>(), sp.GetService<INavigationService>()!,
            sp.GetService<INotificationService>()!, sp.GetRequiredService<IErrorService>(), sp.GetService<IDispatcherService>()!, sp.GetService<ILoggerService>()!));
        services.AddTransient(sp => new OxygenSensorsPage(sp.GetRequiredService<OxygenSensorsViewModel>(), sp.GetService<INavigationService>()!,
            sp.GetService<INotificationService>()!, sp.GetRequiredService<IErrorService>(), sp.GetService<IDispatcherService>()!, sp.GetService<ILoggerService>()!));
        services.AddTransient(sp => new OnBoardMonitoringPage(sp.GetRequiredService<OnBoardMonitoringViewModel>(), sp.GetService<INavigationService>()!,
            sp.GetService<INotificationService>()!, sp.GetRequiredService<IErrorService>(), sp.GetService<IDispatcherService>()!, sp.GetService<ILoggerService>()!));
        services.AddSingleton<PerformanceViewModel>();
        services.AddSingleton<QuarterMileViewModel>();
        services.AddSingleton<DeltaSpeedViewModel>();
        services.AddSingleton<QuarterMileDetailsViewModel>();
        services.AddSingleton<CustomizeHistoryViewModel>();
        services.AddDashboards();
        // WeakReferenceMessenger holds recipients weakly, so registering with it does not keep
        // them alive.
        services.AddSingleton<IMessenger, WeakReferenceMessenger>();
        services.AddSingleton<IMainThreadService, MainThreadService>();
        services.AddSingleton<IAnalyticsService, AnalyticsService>();
        services.AddSingleton<IApplicationLicenseValidator, ApplicationLicenseValidator>();
        services.AddSingleton<IAppInformationService, AppInformationService>();
        // The existing VersionTracking.Default instance is registered as is, not constructed by
        // the container.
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
        services.AddSingleton<IDirectoryService, DirectoryService>();
        services.AddSingleton<IMessageLogService, MessageLogService>();
        services.AddSingleton<IPlatformLocationProvider>(sp => new AppleLocationProvider(sp.GetService<IMainThreadService>()!, sp.GetRequiredService<IMessageLogService>()));
        // One GeoLocationService is built around the platform provider and then exposed under the
        // two keys below, so all three resolve to the same object.
        services.AddSingleton(sp => new GeoLocationService(sp.GetRequiredService<IPlatformLocationProvider>()));
        services.AddSingleton<GeoLocationServiceBase>(sp => sp.GetRequiredService<GeoLocationService>());
        services.AddSingleton<IMapLocationProvider>(sp => sp.GetRequiredService<GeoLocationService>());
        services.AddSingleton<LoggingManager>();
        // The playback view model is the main page view model itself, which shares its single
        // instance in the same way as above.
        services.AddSingleton<DataLoggingPlaybackViewModel>(sp => sp.GetRequiredService<MauiMainPageViewModel>());
        services.AddSingleton<GraphsViewModel>();
        services.AddSingleton<GraphConfigurationViewModel>();
        services.AddSingleton<TripManager>();
        // ITripManager resolves to the same TripManager singleton that is also resolved eagerly
        // after Build.
        services.AddSingleton<ITripManager>(sp => sp.GetRequiredService<TripManager>());
        services.AddSingleton<TripService>();
        services.AddSingleton<TripEventSelectionViewModel>();
        // Every OMap gets CustomMapHandler as its platform handler.
        builder.ConfigureMauiHandlers(handlers => handlers.AddHandler<OMap, CustomMapHandler>());
        Handlers.Customize();
        services.AddSingleton<AdapterSettings>();
        services.AddSingleton<DropboxSyncProvider, MauiDropboxSyncProvider>();
        services.AddSingleton<ICloudSyncService, MauiCloudSyncService>();
        services.AddSingleton<IExtrasRequestService, ExtrasRequestService>();
        services.AddSingleton<IInAppPurchaseService, InAppPurchaseService>();
        // The notifier combines dialogs, notifications, the trip manager, preferences and error
        // reporting; notifications come through GetService and are null if absent.
        services.AddSingleton<IAlertNotifier>(sp => new MauiAlertNotifier(sp.GetRequiredService<IDialogService>(), sp.GetService<INotificationService>()!,
            sp.GetRequiredService<ITripManager>(), sp.GetRequiredService<Preferences>(), sp.GetRequiredService<IErrorService>()));
        services.AddSingleton<AlertMonitor>();
        // Both this assembly and the one that holds ScanTool are scanned. A type qualifies when it
        // is a concrete, non-generic class that derives from Page or whose name ends with
        // ViewModel. For example, a view model with no registration above becomes transient.
        foreach (var type in typeof(MauiProgram).Assembly.GetTypes().Concat(typeof(ScanTool).Assembly.GetTypes())
            .Where(t => t is { IsClass: true, IsAbstract: false, ContainsGenericParameters: false } && (t.IsSubclassOf(typeof(Page)) || t.Name.EndsWith("ViewModel"))))
        {
            // TryAddTransient skips any type already registered, so MainPage stays a singleton and
            // IMReadinessPage keeps its factory; this only holds because the scan runs after the
            // explicit registrations.
            services.TryAddTransient(type);
        }

        // configure runs after the scan, so types it adds are not blocked by the transient
        // entries.
        configure(services);
        var app = builder.Build();
        // Singletons are created only when first resolved; these lines construct them now so they
        // are active from launch, and AdapterSettings.Apply runs once here.
        app.Services.GetRequiredService<IMessageLogService>();
        app.Services.GetRequiredService<LoggingManager>();
        app.Services.GetRequiredService<TripManager>();
        app.Services.GetRequiredService<AdapterSettings>().Apply();
        app.Services.GetRequiredService<AlertMonitor>();
        return app;
    }
}
