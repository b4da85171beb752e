using Microsoft.Maui.ApplicationModel;

namespace OCTech.Utilities.Locations
{
    /// <summary>
    /// A position on the earth, in degrees.
    /// </summary>
    public sealed record Location(double Latitude, double Longitude)
    {
        /// <summary>Gets the speed over ground in metres per second, if known.</summary>
        public double? Speed { get; init; }

        /// <summary>Gets the distance to another position in metres (haversine).</summary>
        public double DistanceTo(Location other)
        {
            const double R = 6_371_000, Rad = Math.PI / 180;
            double dLat = (other.Latitude - Latitude) * Rad, dLon = (other.Longitude - Longitude) * Rad;
            double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Latitude * Rad) * Math.Cos(other.Latitude * Rad) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * R * Math.Asin(Math.Sqrt(a));
        }

        /// <inheritdoc />
        public override string ToString() => FormattableString.Invariant($"{Latitude:0.00000}, {Longitude:0.00000}");
    }

    /// <summary>Carries a new position.</summary>
    public sealed class LocationEventArgs(Location value) : EventArgs
    {
        /// <summary>Gets the position.</summary>
        public Location Value { get; } = value;
    }

    /// <summary>
    /// Reports the device's position as it changes.
    /// </summary>
    public interface ILocationProvider
    {
        /// <summary>Occurs when a new position arrives.</summary>
        event EventHandler<LocationEventArgs> LocationChanged;
    }
}

namespace OCTech.Utilities.Services
{
    using OCTech.Utilities.Locations;

    /// <summary>
    /// Keeps the device's last position for the trips, the logs and the maps.
    /// </summary>
    public abstract class GeoLocationServiceBase : OCTech.AppCore.Services.IMapLocationProvider
    {
        /// <summary>Gets the last position, or null before the first one or when location is not permitted.</summary>
        public Location? CurrentLocation { get; protected set; }

        /// <summary>Starts following the position, once the user permits it.</summary>
        public abstract Task StartAsync();

        /// <summary>Stops following the position.</summary>
        public abstract Task StopAsync();
    }

    /// <summary>The answer to a permission request.</summary>
    public enum PermissionResult { Unknown, Granted, Denied }

    /// <summary>The state of a permission.</summary>
    public sealed record PermissionDetails(bool IsGranted, PermissionStatus PermissionStatus)
    {
        /// <summary>Gets a value indicating whether the app should explain why it asks.</summary>
        public bool ShouldShowRationale { get; init; }
    }

    /// <summary>
    /// Asks the user for the permissions the app needs.
    /// </summary>
    public interface IPermissionService
    {
        Task<PermissionResult> GrantWithShowDialogAsync();

        Task<PermissionDetails> GrantAsync();

        /// <summary>Requests a permission (a <see cref="Permissions.BasePermission"/> type), explaining why when a title and message are given.</summary>
        Task<PermissionResult> RequestPermissionAsync(Type permission, string? title = null, string? message = null);

        /// <summary>Gets the state of a permission.</summary>
        Task<PermissionDetails> CheckPermissionAsync(Type permission);
    }
}

namespace OCTech.AppCore.Services
{
    using OCTech.Utilities.Locations;

    /// <summary>
    /// Gives the maps the device's position.
    /// </summary>
    public interface IMapLocationProvider
    {
        /// <summary>Gets the last position, or null.</summary>
        Location? CurrentLocation { get; }
    }
}
