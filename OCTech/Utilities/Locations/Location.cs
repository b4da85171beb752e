
/*
 * A geographic point with great-circle distance, event args carrying a new location, and location
 * provider contracts. GeoLocationServiceBase exposes a CurrentLocation that only derived classes
 * can set.
 */
namespace OCTech.Utilities.Locations
{
    public sealed record Location(double Latitude, double Longitude)
    {
        /// <summary>
        /// Optional and set only at initialization; DistanceTo does not use it.
        /// </summary>
        public double? Speed { get; init; }

        /// <summary>
        /// Applies the haversine formula on a sphere of radius 6,371,000 m, with inputs in degrees
        /// and the result in metres. One degree of latitude comes to about 111,195 m.
        /// </summary>
        public double DistanceTo(Location other)
        {
            const double R = 6_371_000, Rad = Math.PI / 180;
            double dLat = (other.Latitude - Latitude) * Rad, dLon = (other.Longitude - Longitude) * Rad;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Latitude * Rad) * Math.Cos(other.Latitude * Rad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * R * Math.Asin(Math.Sqrt(a));
        }
    }

    public sealed class LocationEventArgs(Location value) : EventArgs
    {
        public Location Value { get; } = value;
    }

    public interface ILocationProvider
    {
        event EventHandler<LocationEventArgs> LocationChanged;
    }
}

namespace OCTech.Utilities.Services
{
    using OCTech.Utilities.Locations;

    public abstract class GeoLocationServiceBase : OCTech.AppCore.Services.IMapLocationProvider
    {
        public Location? CurrentLocation { get; protected set; }

        public abstract Task StartAsync();

        public abstract Task StopAsync();
    }
}

namespace OCTech.AppCore.Services
{
    using OCTech.Utilities.Locations;

    public interface IMapLocationProvider
    {
        Location? CurrentLocation { get; }
    }
}
