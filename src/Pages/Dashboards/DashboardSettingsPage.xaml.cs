using Microsoft.Maui.Controls;
using WelmeBex.AppCore.Services;
using WelmeBex.Mvvm.ViewModels.Dashboards;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class DashboardSettingsPage : ContentPage
{
    public DashboardSettingsPage(DashboardSettingsViewModel viewModel, IErrorService errorService)
    {
        InitializeComponent();
    }
}
