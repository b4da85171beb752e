/*
 * Chains to the view-model constructor, loads the screen's configuration, and notifies the screen
 * whenever the PID collection changes.
 */
namespace OBDFusion.Pages.Settings.CarScreen;

public sealed partial class CarScreenConfigurationPage
{
    public CarScreenConfigurationPage(CarScreenConfigurationViewModel viewModel, CarScreenConfigurationScreen screen)
        : this(viewModel)
    {
        viewModel.Configure(screen.Configuration);
        viewModel.Items.CollectionChanged += (_, _) => screen.NotifyPIDsChanged();
    }
}
