/*
 * Value frame settings panel; InitializeComponent builds its XAML-declared content.
 */
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Dashboards.Style;

namespace OBDFusion.Pages.Dashboards.Style;

public sealed partial class GaugeValueFrameView : ContentView
{
	public GaugeValueFrameView()
	{
		
		InitializeComponent();
	}
	
}
