#nullable enable
using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;
using WelmeBex.AppCore.Interfaces.Settings.Categories;
using WelmeBex.AppCore.Services;
using WelmeBex.AppCore.Settings.Contributors;
using WelmeBex.Mvvm.Tasks;
using WelmeBex.Strings;
using WelmeBex.Mvvm.ViewModels.Settings.Appearance;

namespace OBDFusion.Pages.Settings.Appearance;

/// <summary>
///     Controls the apps appearance settings on the appearance settings page.
/// </summary>
public sealed class AppearancePage : SettingsCategoryPage
{
    public AppearancePage(
        INavigationService navigationService,
        IErrorService errorService
    ) : base(navigationService, errorService)
    {
        Compress(Strings.ResourceStrings.Appearance_Settings, "appearanceicon");
    }
}
