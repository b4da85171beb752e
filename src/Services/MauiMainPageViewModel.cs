/*
 * Main page view model that, on construction, installs the device-detection callback on
 * DeviceOptionsHelper, capturing the injected preferences and service provider.
 */
namespace OBDFusion.Services;

using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Interfaces;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Utilities.Settings;

public sealed class MauiMainPageViewModel : MainPageViewModel
{
    public MauiMainPageViewModel(Preferences preferences, LauncherPageManager launcherPageManager, IServiceProvider services)
        : base(preferences, launcherPageManager)
    {
        // Unless force is true, the callback returns at once while the
        // AutomaticallyConnectThroughWifi preference is off; the preference defaults to false.
        // Otherwise it prompts on the first window's page. OK opens the setup assistant, and
        // Cancel requests scan tool initialization.
        DeviceOptionsHelper.DetectDeviceAsync = async (prompt, force) =>
        {
            if (!force && !preferences.Get("AutomaticallyConnectThroughWifi", false))
            {
                return;
            }

            if (await Application.Current!.Windows[0].Page!.DisplayAlert("Vehicle Device", prompt, "OK", "Cancel"))
            {
                await services.GetRequiredService<INavigationService>().View.ShowSetupAssistant(false);
            }
            else
            {
                await services.GetRequiredService<IUserInitiatedActionHandler>().RequestInitializeScanToolAsync(true);
            }
        };
    }
}
