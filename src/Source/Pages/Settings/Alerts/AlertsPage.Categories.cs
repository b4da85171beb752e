using Microsoft.Extensions.DependencyInjection;
using OCTech.Mvvm.ViewModels.Settings.Alerts;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.Alerts;

public partial class AlertsPage
{
    private async void OnCategorySelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not AlertsCategory category)
            return;

        ((CollectionView)sender).SelectedItem = null;
        await Navigation.PushAsync(new AlertsConfigurationPage(ActivatorUtilities.CreateInstance<AlertsConfigurationViewModel>(App.Services!, category)));
    }
}

public partial class AlertsConfigurationPage
{
    private void OnItemSelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not PIDAlertConfigurationItem item)
            return;

        ((CollectionView)sender).SelectedItem = null;
        item.Enabled = !item.Enabled;
    }
}

public partial class AlertActionSettingsView
{
    private void updateInactiveView(bool isInactive) => IsEnabled = !isInactive;
}
