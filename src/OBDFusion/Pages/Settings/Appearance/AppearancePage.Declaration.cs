using OBDFusion.Pages.Common;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings.Appearance;
using OCTech.Mvvm.ViewModels.Settings.Behavior;

namespace OBDFusion.Pages.Settings.Appearance;

public partial class AppearancePage : SettingsCategoryPage
{
}
