namespace OBDFusion.Services;

using OCTech.AppCore.Services;
using OCTech.Mvvm.Interfaces;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Utilities.Settings;

public sealed class MauiMainPageViewModel : MainPageViewModel
{
    public MauiMainPageViewModel(Preferences preferences, LauncherPageManager launcherPageManager)
        : base(preferences, launcherPageManager)
    {
    }
}
