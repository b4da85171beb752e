using WelmeBex.Mvvm.ViewModels.Dashboards.Style;
using WelmeBex.AppCore.Services;
using WelmeBex.AppCore.Primitives;
using WelmeBex.Dashboards.Gauges;
using WelmeBex.Graphing;
namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class GaugeFrameView : ContentView
{
	public GaugeFrameView()
	{
		
		InitializeComponent();
	}
}
