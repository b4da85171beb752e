using Microsoft.Maui.ApplicationModel;

namespace OCTech.Utilities.Locations
{
    /// <summary>A position on the earth, in degrees, with the speed in metres per second when known.</summary>
    public sealed record Location(double Latitude, double Longitude)
    {
        public double? Speed { get; init; }

        public double DistanceTo(Location other)
        {
            const double R = 6_371_000, Rad = Math.PI / 180;
            double dLat = (other.Latitude - Latitude) * Rad, dLon = (other.Longitude - Longitude) * Rad;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Latitude * Rad) * Math.Cos(other.Latitude * Rad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * R * Math.Asin(Math.Sqrt(a));
        }
    }

    /// <summary>Carries a new position.</summary>
    public sealed class LocationEventArgs(Location value) : EventArgs
    {
        public Location Value { get; } = value;
    }

    /// <summary>Reports the device's position as it changes.</summary>
    public interface ILocationProvider
    {
        event EventHandler<LocationEventArgs> LocationChanged;
    }
}

namespace OCTech.Utilities.Services
{
    using OCTech.Utilities.Locations;

    /// <summary>Keeps the device's last position for the trips, the logs and the maps.</summary>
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

    /// <summary>Gives the maps the device's position.</summary>
    public interface IMapLocationProvider
    {
        Location? CurrentLocation { get; }
    }
}
