using WelmeBex.AppCore.Services;
using WelmeBex.Mvvm.ViewModels.Dashboards.Style;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class GaugeRangeView : ContentView
{
	public GaugeRangeView()
	{
		
		InitializeComponent();
	}
}
