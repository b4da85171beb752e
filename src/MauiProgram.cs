using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Controls;
using OBDFusion.Pages.Logs;
using OBDFusion.Maps;
using OBDFusion.Maps.Handlers;
using OBDFusion.Pages.Main;
using OBDFusion.Pages.Maps;
using OBDFusion.Pages.Trips;
using OBDFusion.Services;
using OCTech.AppCore.Services;
using OCTech.Core.Logging;
using OCTech.Mvvm.ViewModels.Logs;
using OCTech.Mvvm.ViewModels.Logs.DataLogging;
using OCTech.Mvvm.ViewModels.Logs.Graphing;
using OCTech.Mvvm.ViewModels.Main;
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
        var app = builder.Build();
        app.Services.GetRequiredService<IMessageLogService>();
        app.Services.GetRequiredService<LoggingManager>();
        app.Services.GetRequiredService<TripManager>();
        return app;
    }
}
