using System.Diagnostics;
using Microsoft.Maui.Controls.Xaml;
using OCTech.Mvvm.ViewModels.Trips;
using OCTech.Utilities;
using OCTech.Mvvm.Core.Extensions;

namespace OBDFusion.Pages.Trips;

public sealed class TripSummaryView : ContentView
{
	public static readonly BindableProperty TripModelProperty =
		BindableProperty.Create(
			nameof( TripModel ),
			typeof( TripModel ),
			typeof( TripSummaryView )
			);

	#region Constructor

	/// <summary>
	/// Constructor
	/// </summary>
	public TripSummaryView()
	{
		InitializeComponent();
	}

	#endregion


	#region Methods

	public TripModel? TripModel
	{
		set => SetValue( TripModelProperty, value );
	}

	/// <inheritdoc />
	protected override sealed void OnPropertyChanged( string? propertyName = null )
	{
		// Each change on this view is re-raised on the model for every UI-bound property of its
		// runtime type, as changing and then changed. A null name means all properties.
		base.OnPropertyChanged( propertyName );

		TripModel? model = (TripModel?) GetValue( TripModelProperty );
		// With no model, the declared TripModel type supplies the property list, and the model
		// calls are skipped.
		Type tripModel = model?.GetType() ?? typeof( TripModel );

		foreach ( string propertyBoundToUi in ViewModelService.GetPropertiesBoundToUi( tripModel ) )
		{
			// If the property hasn't changed, don't bother setting it.
			if ( propertyName != null && propertyName != propertyBoundToUi )
			{
				continue;
			}

			// Need to send a signal to listeners that the associated UI properties are about to change.
			model?.TestOnPropertyChanging( propertyBoundToUi );

			model?.TestOnPropertyChanged( propertyBoundToUi );
		}
	}

	#pragma warning disable CA1416     // Validate platform compatibility

	/// <summary>
	/// Logs an error.
	/// </summary>
	/// <param name="e">The exception.</param>
	private static void LogError( Exception e )
	{
		Debug.WriteLine( "TripSummaryView error: " + e.CollectAllMessages() );
	}

	#pragma warning restore CA1416

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( TripSummaryView ) );
	}

	#endregion
}
