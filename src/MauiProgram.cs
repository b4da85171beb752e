using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Controls;
using OBDFusion.Pages.Dashboards;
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
        services.AddDashboards();
        configure(services);
        return builder.Build();
    }
}
