using Microsoft.Maui.Controls;
using WelmeBex.AppCore.Services;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class DashboardTutorialPage : ContentPage
{
    public DashboardTutorialPage(WelmeBex.Utilities.Settings.Preferences preferences, IErrorService errorService)
    {
        InitializeComponent();
    }
}
