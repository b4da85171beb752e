/*
 * Lets the page be created with its view model, which becomes its binding context.
 */
using OCTech.Mvvm.ViewModels.Trips;

namespace OBDFusion.Pages.Trips;

public sealed partial class TripCollectionPage
{
    public TripCollectionPage(TripCollectionViewModel viewModel)
        : this()
    {
        BindingContext = viewModel;
    }
}
