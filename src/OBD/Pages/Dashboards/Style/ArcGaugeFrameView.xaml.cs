using WelmeBex.Graphing;
using WelmeBex.Mvvm.ViewModels.Dashboards.Style;
using WelmeBex.Dashboards.Gauges;
using WelmeBex.AppCore.Services;
using WelmeBex.AppCore.Primitives;
 
namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class ArcGaugeFrameView : ContentView
{
	public ArcGaugeFrameView()
	{
		
		InitializeComponent();
	}
}
