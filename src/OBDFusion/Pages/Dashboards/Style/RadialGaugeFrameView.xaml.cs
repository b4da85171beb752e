/*
 * Content view for the radial gauge frame, with its layout defined in XAML.
 */
using OCTech.Mvvm.ViewModels.Dashboards.Style;


namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class RadialGaugeFrameView : ContentView
{
    public RadialGaugeFrameView() => InitializeComponent();
}
