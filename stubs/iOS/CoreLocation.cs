// Stand-in for Apple's CoreLocation (Xamarin/.NET iOS binding): a location manager that reports a car driving a slow circle, once a second, after when-in-use authorization (denied when the MAUI location permission stand-in is).
using Foundation;
using Microsoft.Maui.Dispatching;

namespace CoreLocation;

public struct CLLocationCoordinate2D(double latitude, double longitude)
{
    public double Latitude = latitude;
    public double Longitude = longitude;
    public override readonly string ToString() => $"({Latitude:0.000000}, {Longitude:0.000000})";
}

public enum CLAuthorizationStatus { NotDetermined, Restricted, Denied, AuthorizedAlways, AuthorizedWhenInUse }

public class CLLocation(CLLocationCoordinate2D coordinate, double altitude, double hAccuracy, double vAccuracy, double course, double speed, NSDate timestamp) : NSObject
{
    public CLLocationCoordinate2D Coordinate { get; } = coordinate;
    public double Altitude { get; } = altitude;
    public double HorizontalAccuracy { get; } = hAccuracy;
    public double Course { get; } = course;
    public double Speed { get; } = speed;
    public NSDate Timestamp { get; } = timestamp;
    public override string ToString() => $"{Coordinate} +/- {HorizontalAccuracy:0}m speed {Speed:0.0} m/s course {Course:0.0}";
}

public class CLLocationManagerDelegate : NSObject
{
    public virtual void LocationsUpdated(CLLocationManager manager, CLLocation[] locations) { }
    public virtual void Failed(CLLocationManager manager, NSError error) { }
    public virtual void DidChangeAuthorization(CLLocationManager manager) { }
}

public class CLLocationManager : NSObject
{
    const double Speed = 15, Radius = 800, StartLatitude = 48.137154, StartLongitude = 11.576124;
    readonly DateTime started = DateTime.UtcNow;
    Timer? timer;

    public CLAuthorizationStatus AuthorizationStatus { get; private set; }
    public CLLocationManagerDelegate? Delegate { get; set; }
    public CLLocation? Location { get; private set; }

    /// <summary>
    /// No prompt is shown: the status comes from a blocking check of the MAUI permission, so it is
    /// only when-in-use or denied.
    /// </summary>
    public void RequestWhenInUseAuthorization()
    {
        if (AuthorizationStatus != CLAuthorizationStatus.NotDetermined) return;
        AuthorizationStatus = Microsoft.Maui.ApplicationModel.Permissions.CheckStatusAsync<Microsoft.Maui.ApplicationModel.Permissions.LocationWhenInUse>().Result
            == Microsoft.Maui.ApplicationModel.PermissionStatus.Granted ? CLAuthorizationStatus.AuthorizedWhenInUse : CLAuthorizationStatus.Denied;
        Dispatcher.Main.Dispatch(() => Delegate?.DidChangeAuthorization(this));
    }

    public void StartUpdatingLocation() => timer ??= new Timer(_ => Dispatcher.Main.Dispatch(Update), null, TimeSpan.Zero, TimeSpan.FromSeconds(1));

    public void StopUpdatingLocation()
    {
        timer?.Dispose();
        timer = null;
    }

    /// <summary>
    /// Every fix is made up: a point on an 800 m circle at a constant 15 m/s, with fixed altitude
    /// and accuracy, rather than a reading from the device.
    /// </summary>
    void Update()
    {
        if (timer == null) return;
        if (AuthorizationStatus != CLAuthorizationStatus.AuthorizedWhenInUse)
        {
            Delegate?.Failed(this, new NSError(new NSString("kCLErrorDomain"), 1));
            return;
        }

        var angle = (DateTime.UtcNow - started).TotalSeconds * Speed / Radius;
        var coordinate = new CLLocationCoordinate2D(StartLatitude + Radius * Math.Sin(angle) / 111_320, StartLongitude + Radius * (1 - Math.Cos(angle)) / (111_320 * Math.Cos(StartLatitude * Math.PI / 180)));
        Location = new CLLocation(coordinate, 520, 5, 8, angle * 180 / Math.PI % 360, Speed, NSDate.Now);
        Delegate?.LocationsUpdated(this, [Location]);
    }

    protected override void Dispose(bool disposing) => StopUpdatingLocation();
}
