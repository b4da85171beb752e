/*
 * Appearance settings category page that forwards the navigation and error services to
 * SettingsCategoryPage, then passes the localized Appearance_Settings title and the
 * "appearanceicon" image name to the base Compress method.
 */
#nullable enable
using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;
using OCTech.AppCore.Interfaces.Settings.Categories;
using OCTech.AppCore.Services;
using OCTech.AppCore.Settings.Contributors;
using OCTech.Mvvm.Tasks;
using OCTech.Strings;
using OCTech.Mvvm.ViewModels.Settings.Appearance;

namespace OBDFusion.Pages.Settings.Appearance;

/// <summary>
///     Controls the apps appearance settings on the appearance settings page.
/// </summary>
public sealed partial class AppearancePage : SettingsCategoryPage
{
    public AppearancePage(
        INavigationService navigationService,
        IErrorService errorService
    ) : base(navigationService, errorService)
    {
        Compress(Strings.ResourceStrings.Appearance_Settings, "appearanceicon");
    }
}
