/*
 * Generic gauge frame panel, used by the digital designer; its constructor only builds its XAML
 * content.
 */
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OCTech.AppCore.Services;
using OCTech.AppCore.Primitives;
using OCTech.Dashboards.Gauges;
using OCTech.Graphing;
namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class GaugeFrameView : ContentView
{
	public GaugeFrameView()
	{
		
		InitializeComponent();
	}
}
