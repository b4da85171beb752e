using OCTech.Mvvm.ViewModels.Settings;

namespace OBDFusion.Pages.VehicleEditor;

/// <summary>
/// Adds a vehicle that the user describes, with the PIDs the user marks as supported.
/// </summary>
public sealed partial class ManuallyAddVehiclePage : ContentPage
{
    public ManuallyAddVehiclePage(ManuallyAddVehicleViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;
    }
}
