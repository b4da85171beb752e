/*
 * Shows trip statistics bound to their view model and refreshes them each time the page appears.
 */
using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Trips;

namespace OBDFusion.Pages.Trips;

public sealed class TripStatisticsPage : LifecycleContentPage
{
	readonly TripStatisticsViewModel viewModel;

	public TripStatisticsPage( TripStatisticsViewModel viewModel )
	{
		this.viewModel = viewModel;
		BindingContext = viewModel;
		InitializeComponent();
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();
		// Reloads the statistics on every appearance, so returning to the tab shows current
		// values.
		viewModel.Refresh();
	}

	#region Methods

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( TripStatisticsPage ) );
	}

	#endregion
}
