/*
 * Arc-gauge frame settings panel; its constructor only builds the XAML-declared content through
 * InitializeComponent.
 */
using OCTech.Graphing;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OCTech.Dashboards.Gauges;
using OCTech.AppCore.Services;
using OCTech.AppCore.Primitives;
 
namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class ArcGaugeFrameView : ContentView
{
	public ArcGaugeFrameView()
	{
		
		InitializeComponent();
	}
}
