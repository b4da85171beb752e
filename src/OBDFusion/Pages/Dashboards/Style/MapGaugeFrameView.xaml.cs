/*
 * Map-gauge frame panel that keeps webbedPathSwitch in step with the view model's HasWebbedPath.
 */
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Dashboards.Style;
		
	public sealed partial class MapGaugeFrameView : ContentView
{
	internal MapGaugeFrameView(MapGaugeFrameViewModel viewModel)
	{
		
        BindingContext = viewModel;
		InitializeComponent();
		// Changes are posted to the main thread before they touch the switch, and the next line
		// sets the switch's starting state.
		viewModel.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(viewModel.HasWebbedPath)) Device.BeginInvokeOnMainThread(() => webbedPathSwitch.IsToggled = viewModel.HasWebbedPath); };
		webbedPathSwitch.IsToggled = viewModel.HasWebbedPath;
	}
}
