using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Controls;
using OBDFusion.Pages.Common;
using OBDFusion.Pages.Main;
using OBDFusion.Services;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Color;
using OCTech.Mvvm.ViewModels.Dialogs;
using OCTech.Mvvm.ViewModels.Enhanced;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Mvvm.ViewModels.Progress;
using OCTech.Mvvm.ViewModels.Selection;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Mvvm.ViewModels.Support;
using OCTech.Mvvm.ViewModels.Trips;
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
        services.AddSingleton<IMainThreadService, MainThreadService>();
        services.AddSingleton<IMessenger>(WeakReferenceMessenger.Default);
        services.AddSingleton<IDialogService, DialogService>();
        services.AddTransient<IPageAppearingAwaiter, PageAppearingAwaiter>();
        services.AddTransient<AlertViewModel>();
        services.AddTransient<ProgressViewModel>();
        services.AddTransient<ProgressBarViewModel>();
        services.AddTransient<SingleOptionSelectorViewModel>();
        services.AddTransient<MultipleOptionSelectorViewModel>();
        services.AddTransient<ColorPickerViewModel>();
        services.AddTransient<ContactSupportInformationViewModel>();
        services.AddTransient<BluetoothLEDeviceSelectorViewModel>();
        services.AddTransient<EnhancedNetworkSelectorViewModel>();
        services.AddTransient<TripFilterViewModel>();
        services.AddTransient<TripEventSelectionViewModel>();
        services.AddTransient<TermsOfUseViewModel>();
        return builder.Build();
    }
}
