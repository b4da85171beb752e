/*
 * Shows trip filter options in a popup bound to the given TripFilterViewModel, and closes with a
 * true result when Apply is pressed.
 */
using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Views;
using OCTech.Mvvm.ViewModels.Trips;
using OCTech.Resources;
using OCTech.Utilities.TripManagement;

namespace OBDFusion.Pages.Trips;

public sealed class TripFilterView : PopupView
{
	public TripFilterView( TripFilterViewModel viewModel )
		: base( viewModel )
	{
		BindingContext = viewModel;
		InitializeComponent();
	}

	/// <summary>
	/// Passes true to the base Close so that Apply can be told apart from other ways of closing.
	/// </summary>
	void OnApplyClicked( object sender, EventArgs e ) => Close( true );

	#region Methods

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( TripFilterView ) );
	}

	#endregion
}
