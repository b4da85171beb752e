/*
 * Tutorial page shown modally over the dashboard; the close button pops it off the modal stack.
 */
using Microsoft.Maui.Controls;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class DashboardTutorialPage : ContentPage
{
    public DashboardTutorialPage(OCTech.Utilities.Settings.Preferences preferences, IErrorService errorService)
    {
        InitializeComponent();
    }

    async void OnCloseClicked(object? sender, EventArgs e) => await Navigation.PopModalAsync();
}
