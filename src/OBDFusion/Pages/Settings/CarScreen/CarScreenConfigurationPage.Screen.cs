namespace OBDFusion.Pages.Settings.CarScreen;

public sealed partial class CarScreenConfigurationPage
{
    /// <summary>Opens the PIDs of <paramref name="screen"/>, as a tap on a screen of the screens list does.</summary>
    public CarScreenConfigurationPage(CarScreenConfigurationViewModel viewModel, CarScreenConfigurationScreen screen)
        : this(viewModel) => viewModel.Configure(screen.Configuration);
}
