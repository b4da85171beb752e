/*
 * Binds the dashboard settings view model to its XAML; the one-argument constructor supplies the
 * app-wide error service to the other one.
 */
using Microsoft.Maui.Controls;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Dashboards;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class DashboardSettingsPage : ContentPage
{
    public DashboardSettingsPage(DashboardSettingsViewModel viewModel)
        : this(viewModel, App.ErrorService!)
    {
    }

    public DashboardSettingsPage(DashboardSettingsViewModel viewModel, IErrorService errorService)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }
}
