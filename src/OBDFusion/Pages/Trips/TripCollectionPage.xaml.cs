/*
 * Code-behind for a XAML-compiled page derived from LifecycleContentPage; its constructor only
 * loads the markup through InitializeComponent.
 */
namespace OBDFusion.Pages.Trips;

using OCTech.Mvvm.ViewModels.Trips;
using OBDFusion.Pages.Common;
using OCTech.AppCore;
using OCTech.Utilities.TripManagement;

[XamlCompilation(XamlCompilationOptions.Compile)]
public sealed partial class TripCollectionPage : LifecycleContentPage
{
    public TripCollectionPage()
    {
        InitializeComponent();
    }
}
