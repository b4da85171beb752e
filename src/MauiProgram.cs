using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Controls;
using OBDFusion.Pages.Main;
using OBDFusion.Services;
using OCTech.AppCore.Connection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Mvvm.ViewModels.Setup;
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
    public static MauiApp CreateMauiApp()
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
            sp.GetRequiredService<Preferences>().Apply(settings);
            return settings;
        });
        services.AddSingleton<IUnitSystemProvider>(sp => AppInformationCache.Instance.LoadFromPreferences(sp.GetRequiredService<Preferences>(), new UnitSystemProvider()));
        services.AddSingleton<ScanTool>();
        services.AddSingleton<IPIDMonitor, PIDMonitor>();
        services.AddSingleton<IVehicleManagementService, VehicleManagementService>();
        services.AddSingleton<IScanToolHelperService, ScanToolHelperService>();
        services.AddSingleton<IUserInitiatedActionHandler, UserInitiatedActionHandler>();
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
        return builder.Build();
    }
}
