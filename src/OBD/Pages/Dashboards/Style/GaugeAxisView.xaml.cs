using WelmeBex.AppCore.Primitives;
using WelmeBex.AppCore.Services;
using WelmeBex.Mvvm.ViewModels.Dashboards.Style;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class GaugeAxisView : ContentView
{
	public GaugeAxisView()
	{
		
		InitializeComponent();
	}
}
