/*
 * Concrete settings category page with no members of its own. Its constructor passes the
 * navigation, cloud sync, car screen and error services straight to SettingsCategoryPage.
 */
using CommunityToolkit.Maui.Core.Primitives;
using Microsoft.Maui.Controls.Shapes;
using OBDFusion.Pages.Dashboards;
using OBDFusion.Pages.Sensors;
using OBDFusion.Resources.Resx;
using OCTech.AppCore.Services;
using OCTech.Utilities.Sync;
namespace OBDFusion.Pages.Settings;

public sealed class PreferencesPage : SettingsCategoryPage
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public PreferencesPage(INavigationService navigationService, ICloudSyncService cloudSyncService, ICarScreenService carScreenService,
        IErrorService errorService) : base(navigationService, cloudSyncService, carScreenService, errorService)
    {
    }
}
