/*
 * Presents the trip collection, statistics and trip meter pages as tabs, in that order, under a
 * tabbed page titled Trips.
 */
using OBDFusion.Pages.Common;

namespace OBDFusion.Pages.Trips;

public sealed class TripsPage : StyledTabbedPage
{
	#region Constructor

	/// <summary>
	/// Constructor
	/// </summary>
	public TripsPage( TripCollectionPage tripCollectionPage, TripStatisticsPage tripStatisticsPage, TripMeterPage tripMeterPage )
	{
		this.Title = "Trips";
		this.Children.Add( tripCollectionPage );
		this.Children.Add( tripStatisticsPage );
		this.Children.Add( tripMeterPage );
	}

	#endregion
}
