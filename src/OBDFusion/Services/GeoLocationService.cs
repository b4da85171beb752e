/*
 * Partial service that copies each location-changed event's value into the CurrentLocation
 * property inherited from GeoLocationServiceBase.
 */
namespace OBDFusion.Services;

using Microsoft.Maui.Devices.Sensors;
using OCTech.Utilities.Locations;
using OCTech.Utilities.Services;

public sealed partial class GeoLocationService : GeoLocationServiceBase
{
    private void LocationProvider_LocationChanged(object? sender, LocationEventArgs e)
    {
        CurrentLocation = e.Value;
    }
}
