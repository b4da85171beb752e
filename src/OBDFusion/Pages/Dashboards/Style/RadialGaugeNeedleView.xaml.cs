/*
 * Content view for the radial gauge needle, with its layout defined in XAML.
 */
using OCTech.Mvvm.ViewModels.Dashboards.Style;


namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class RadialGaugeNeedleView : ContentView
{
    public RadialGaugeNeedleView()
        => InitializeComponent();
}
