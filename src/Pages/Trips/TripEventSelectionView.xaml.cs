/*
 * XAML-compiled PopupView subclass whose constructor only loads its markup through
 * InitializeComponent.
 */
namespace OBDFusion.Pages.Trips;

using OCTech.Mvvm.ViewModels.Trips;
using OBDFusion.Views;
using OBDFusion.Views.Picker;
using OCTech.AppCore;

[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class TripEventSelectionView : PopupView
{
    public TripEventSelectionView()
    {
        InitializeComponent();
    }
}
