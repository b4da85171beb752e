/*
 * Binds the car screen view model and keeps the mock and simulated car screen options mutually
 * exclusive, so turning either one on switches the other off.
 */
using OBDFusion.Pages.Common;
using OCTech.AppCore.Services;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.CarScreen;

public partial class CarScreenPage : LifecycleContentPage
{
    public CarScreenPage(CarScreenViewModel viewModel, IErrorService errorService) : base(errorService)
    {
        BindingContext = viewModel;
        
        viewModel.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(viewModel.IsMockCarScreenEnabled))
            {
                if (viewModel.IsMockCarScreenEnabled)
                {
                    // Clearing the other flag raises its own change event, but that branch acts
                    // only on true, so the chain stops after one step.
                    viewModel.IsSimulatedCarScreenEnabled = false;
                }
            }
            else if (e.PropertyName == nameof(viewModel.IsSimulatedCarScreenEnabled))
            {
                if (viewModel.IsSimulatedCarScreenEnabled)
                {
                    viewModel.IsMockCarScreenEnabled = false;
                }
            }
        };
        
        InitializeComponent();
    }
}
