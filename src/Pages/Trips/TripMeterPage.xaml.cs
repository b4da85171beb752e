/*
 * Shows the trip meter page bound to its view model and refreshes the model each time the page
 * appears.
 */
using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Trips;
using OCTech.Resources;
using OCTech.Utilities;

namespace OBDFusion.Pages.Trips;

public sealed class TripMeterPage : LifecycleContentPage
{
	readonly TripMeterViewModel viewModel;

	public TripMeterPage( TripMeterViewModel viewModel )
	{
		this.viewModel = viewModel;
		BindingContext = viewModel;
		InitializeComponent();
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Runs after the base handler, on every appearance and not just the first.
		viewModel.Refresh();
	}

	#region Methods

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( TripMeterPage ) );
	}

	#endregion
}
