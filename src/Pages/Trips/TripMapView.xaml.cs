/*
 * Shows a trip on a map and opens the trip meter settings page for it. The map is set up lazily,
 * on the first change of DisplayMap to true. That step centres the map, builds a layer selector
 * and moves it into the button grid. Trip and DisplayMap can only be set from outside; the current
 * trip is read back through GetValue.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Maps;
using OBDFusion.Services;
using OCTech.Mvvm.ViewModels.Trips;
using OCTech.Resources;
using OCTech.Utilities.TripManagement;
using OCTech.Mvvm.Core.Extensions;

namespace OBDFusion.Pages.Trips;

public sealed partial class TripMapView : ContentView
{
	public static readonly BindableProperty TripProperty =
		BindableProperty.Create( nameof( Trip ), typeof( Trip ), typeof( TripMapView ) );

	/// <summary>
	/// Defaults to true, and only its change callback builds the map.
	/// </summary>
	public static readonly BindableProperty DisplayMapProperty =
		BindableProperty.Create(
			nameof( DisplayMap ),
			typeof( bool ),
			typeof( TripMapView ),
			defaultValue: true,
			propertyChanged: OnDisplayMapPropertyChanged );

	#region Methods

	public TripMapView()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Set-only; ConfigureButton_OnClicked reads the value back with GetValue(TripProperty).
	/// </summary>
	public Trip? Trip
	{
		set => SetValue( TripProperty, value );
	}

	public bool DisplayMap
	{
		set => SetValue( DisplayMapProperty, value );
	}

	#pragma warning disable IDE1006	// Naming Styles

	private static async void OnDisplayMapPropertyChanged( BindableObject bindable, object oldvalue, object newvalue )
	{
		try
		{
			// Runs once per view, and only when the new value is true and setup has not happened
			// yet.
			if ( bindable is TripMapView tripMapView && !tripMapView._initialized && (bool)newvalue )
			{
				Window? window = Application.Current?.Windows.FirstOrDefault();

				if ( window == null )
				{
					// Returns before _initialized is set, so a later change to true can try again.
					return;
				}

				// Set before the first await, so a change that comes in during the await cannot
				// start a second setup.
				tripMapView._initialized = true;

				tripMapView.GpsControlMap.InitialLocation =
					await TripService.GetInitialLocation( tripMapView._gpsTripLog, BaseTripLog.OffsetReference.BeginningOfTrip );

				ArcGisMapLayerSelector mapLayerSelector =
					new ArcGisMapLayerSelector( tripMapView.GpsControlMap.Map, ArcGisLayerName.WorldTopographicMap );

				window.Dispatcher.Dispatch( () =>
					{
						// The first grid child is taken as the cancel button and widened over
						// three columns before the layer selector's layout is added to the grid.
						IView cancelButton = tripMapView.ButtonsGrid.Children[0];

						tripMapView.ButtonsGrid.SetColumn( cancelButton, 0 );
						tripMapView.ButtonsGrid.SetColumnSpan( cancelButton, 3 );

						tripMapView.ButtonsGrid.Children.Add( mapLayerSelector.Layout );
					} );
			}
		}
		catch ( Exception e )
		{
			LogError( e );
		}
	}

	private async void ConfigureButton_OnClicked( object? sender, EventArgs e )
	{
		// Get the trip meter, which we'll need for calculating configuration values.
		TripMeterModel tripMeterModel;

		// This await sits outside the try, so only failures while building TripMeterModel are
		// caught and logged below.
		TripMeter tripMeter =
			await ServiceManager.GetRequiredService<TripService>().GetTripMeter( (Trip) GetValue( TripProperty ) );

		try
		{
			tripMeterModel = new TripMeterModel( ServiceManager.GetRequiredService<TripService>(), tripMeter );
		}
		catch ( Exception ex )
		{
			Debug.WriteLine( "TripMapView.ConfigureButton_Click: Error when constructing TripMeterModel: " + ex );
			return;
		}

		// The caption is built from the same meter and the model's ConfigurationCriteria, so both
		// describe one trip.
		TripMeterSettingsPage.Show(tripMeterModel, CaptionModel.Create( tripMeter, tripMeterModel.ConfigurationCriteria ) );
	}

	#pragma warning restore IDE1006    // Naming Styles
	#pragma warning disable CA1416     // Validate platform compatibility

	/// <summary>
	/// Logs an error.
	/// </summary>
	/// <param name="e">The exception.</param>
	private static void LogError( Exception e )
	{
		Debug.WriteLine( "TripMapView error: " + e.CollectAllMessages() );
	}

	#pragma warning restore CA1416

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( TripMapView ) );
	}

	#endregion
}
