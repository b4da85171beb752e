/*
 * Graph-gauge axis panel, built from its XAML by InitializeComponent.
 */
using OCTech.AppCore.Services;
namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class GraphGaugeAxisView : ContentView
{
	public GraphGaugeAxisView()
	{
		
		InitializeComponent();
	}
}
