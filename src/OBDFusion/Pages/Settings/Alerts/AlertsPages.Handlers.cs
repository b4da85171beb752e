using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Pages.Settings.Extras;
using OCTech.Mvvm.ViewModels.Settings.Alerts;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.Alerts;

public partial class AlertsPage
{
    /// <summary>
    /// The configuration view model gets the category through ActivatorUtilities, and its other
    /// constructor arguments come from App.Services.
    /// </summary>
    private void OnCategorySelected(object sender, SelectionChangedEventArgs e) => ExtrasCategoriesPage.Open<AlertsCategory>(sender, e, category =>
        Navigation.PushAsync(new AlertsConfigurationPage(ActivatorUtilities.CreateInstance<AlertsConfigurationViewModel>(App.Services!, category))));
}

public partial class AlertsConfigurationPage
{
    /// <summary>
    /// The callback flips Enabled on the chosen item rather than opening a page.
    /// </summary>
    private void OnItemSelected(object sender, SelectionChangedEventArgs e) => ExtrasCategoriesPage.Open<PIDAlertConfigurationItem>(sender, e, item => item.Enabled = !item.Enabled);
}

public partial class AlertActionSettingsView
{
    private void updateInactiveView(bool isInactive) => IsEnabled = !isInactive;
}
