/*
 * Sets the given view model as the binding context after the parameterless constructor has run.
 */
using OCTech.Mvvm.ViewModels.Trips;

namespace OBDFusion.Pages.Trips;

public sealed partial class TripEventSelectionView
{
    public TripEventSelectionView(TripEventSelectionViewModel viewModel)
        : this()
    {
        BindingContext = viewModel;
    }
}
