// Stand-in for Microsoft.Maui.Devices.Sensors: motion sensors that report slowly varying readings while monitored, and a GPS that drives a loop around Apple Park.
using System.Globalization;
using System.Numerics;
using Microsoft.Maui.ApplicationModel;

namespace Microsoft.Maui.Devices.Sensors;

public enum SensorSpeed { Default, UI, Game, Fastest }

abstract class SensorStandIn<TArgs> where TArgs : EventArgs
{
    Timer? timer;

    /// <summary>
    /// Always true in this stub, unlike MAUI, where it reports whether the device has the sensor.
    /// </summary>
    public bool IsSupported => true;

    public bool IsMonitoring => timer != null;

    public event EventHandler<TArgs>? ReadingChanged;

    public void Start(SensorSpeed sensorSpeed)
    {
        lock (this)
        {
            if (timer != null)
            {
                throw new InvalidOperationException($"{GetType().Name} has already been started.");
            }

            var interval = TimeSpan.FromMilliseconds(sensorSpeed switch { SensorSpeed.Fastest => 10, SensorSpeed.Game => 20, SensorSpeed.UI => 60, _ => 200 });
            timer = new Timer(_ =>
            {
                // Readings are smooth functions of elapsed seconds rather than hardware samples;
                // the magnetometer and orientation sensor both derive from Heading, so they turn
                // together.
                var reading = Read(StandIn.Clock.Elapsed.TotalSeconds);
                StandIn.Post(() =>
                {
                    if (IsMonitoring)
                    {
                        ReadingChanged?.Invoke(this, reading);
                    }
                });
            }, null, interval, interval);
        }
    }

    public void Stop()
    {
        lock (this)
        {
            timer?.Dispose();
            timer = null;
        }
    }

    protected abstract TArgs Read(double seconds);

    protected static double Heading(double seconds) => Math.Sin(0.1 * seconds);
}

public readonly struct AccelerometerData(double x, double y, double z)
{
    public Vector3 Acceleration { get; } = new((float)x, (float)y, (float)z);

    public override string ToString() => $"X: {Acceleration.X}, Y: {Acceleration.Y}, Z: {Acceleration.Z}";
}

public class AccelerometerChangedEventArgs(AccelerometerData reading) : EventArgs
{
    public AccelerometerData Reading { get; } = reading;
}

public interface IAccelerometer
{
    bool IsSupported { get; }
    bool IsMonitoring { get; }
    event EventHandler<AccelerometerChangedEventArgs> ReadingChanged;
    void Start(SensorSpeed sensorSpeed);
    void Stop();
}

public static class Accelerometer
{
    public static IAccelerometer Default { get; } = new AccelerometerImplementation();

    sealed class AccelerometerImplementation : SensorStandIn<AccelerometerChangedEventArgs>, IAccelerometer
    {
        protected override AccelerometerChangedEventArgs Read(double t) =>
            new(new AccelerometerData(0.02 * Math.Sin(0.9 * t), -0.98 + 0.01 * Math.Sin(0.5 * t), -0.15 + 0.03 * Math.Cos(0.7 * t)));
    }
}

public readonly struct GyroscopeData(double x, double y, double z)
{
    public Vector3 AngularVelocity { get; } = new((float)x, (float)y, (float)z);

    public override string ToString() => $"X: {AngularVelocity.X}, Y: {AngularVelocity.Y}, Z: {AngularVelocity.Z}";
}

public class GyroscopeChangedEventArgs(GyroscopeData reading) : EventArgs
{
    public GyroscopeData Reading { get; } = reading;
}

public interface IGyroscope
{
    bool IsSupported { get; }
    bool IsMonitoring { get; }
    event EventHandler<GyroscopeChangedEventArgs> ReadingChanged;
    void Start(SensorSpeed sensorSpeed);
    void Stop();
}

public static class Gyroscope
{
    public static IGyroscope Default { get; } = new GyroscopeImplementation();

    sealed class GyroscopeImplementation : SensorStandIn<GyroscopeChangedEventArgs>, IGyroscope
    {
        protected override GyroscopeChangedEventArgs Read(double t) =>
            new(new GyroscopeData(0.01 * Math.Sin(0.8 * t), 0.01 * Math.Cos(0.6 * t), 0.1 * Math.Cos(0.1 * t)));
    }
}

public readonly struct MagnetometerData(double x, double y, double z)
{
    public Vector3 MagneticField { get; } = new((float)x, (float)y, (float)z);

    public override string ToString() => $"X: {MagneticField.X}, Y: {MagneticField.Y}, Z: {MagneticField.Z}";
}

public class MagnetometerChangedEventArgs(MagnetometerData reading) : EventArgs
{
    public MagnetometerData Reading { get; } = reading;
}

public interface IMagnetometer
{
    bool IsSupported { get; }
    bool IsMonitoring { get; }
    event EventHandler<MagnetometerChangedEventArgs> ReadingChanged;
    void Start(SensorSpeed sensorSpeed);
    void Stop();
}

public static class Magnetometer
{
    public static IMagnetometer Default { get; private set; } = new MagnetometerImplementation();

    public static void SetDefault(IMagnetometer implementation) => Default = implementation;

    sealed class MagnetometerImplementation : SensorStandIn<MagnetometerChangedEventArgs>, IMagnetometer
    {
        protected override MagnetometerChangedEventArgs Read(double t) =>
            new(new MagnetometerData(22 * Math.Cos(Heading(t)), -22 * Math.Sin(Heading(t)), -42));
    }
}

public readonly struct OrientationSensorData(double x, double y, double z, double w)
{
    public Quaternion Orientation { get; } = new((float)x, (float)y, (float)z, (float)w);

    public override string ToString() => $"X: {Orientation.X}, Y: {Orientation.Y}, Z: {Orientation.Z}, W: {Orientation.W}";
}

public class OrientationSensorChangedEventArgs(OrientationSensorData reading) : EventArgs
{
    public OrientationSensorData Reading { get; } = reading;
}

public interface IOrientationSensor
{
    bool IsSupported { get; }
    bool IsMonitoring { get; }
    event EventHandler<OrientationSensorChangedEventArgs> ReadingChanged;
    void Start(SensorSpeed sensorSpeed);
    void Stop();
}

public static class OrientationSensor
{
    public static IOrientationSensor Default { get; } = new OrientationSensorImplementation();

    sealed class OrientationSensorImplementation : SensorStandIn<OrientationSensorChangedEventArgs>, IOrientationSensor
    {
        protected override OrientationSensorChangedEventArgs Read(double t) =>
            new(new OrientationSensorData(0, 0, Math.Sin(Heading(t) / 2), Math.Cos(Heading(t) / 2)));
    }
}

public class Location
{
    public Location()
    {
    }

    public Location(double latitude, double longitude)
    {
        Latitude = Math.Abs(latitude) <= 90 ? latitude : throw new ArgumentOutOfRangeException(nameof(latitude));
        Longitude = Math.Abs(longitude) <= 180 ? longitude : throw new ArgumentOutOfRangeException(nameof(longitude));
        Timestamp = DateTimeOffset.UtcNow;
    }

    public DateTimeOffset Timestamp { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public double? Altitude { get; set; }
    public double? Accuracy { get; set; }

    public double? Speed { get; set; }

    public double? Course { get; set; }

    public override string ToString() => string.Create(CultureInfo.InvariantCulture,
        $"Latitude: {Latitude}, Longitude: {Longitude}, Altitude: {Altitude}, Accuracy: {Accuracy}, Speed: {Speed}, Course: {Course}, Timestamp: {Timestamp:O}");
}

public interface IGeolocation
{
    Task<Location?> GetLastKnownLocationAsync();
}

public static class Geolocation
{
    public static IGeolocation Default { get; } = new GeolocationImplementation();

    sealed class GeolocationImplementation : IGeolocation
    {
        const double CenterLatitude = 37.3349, CenterLongitude = -122.0090, Radius = 1500, Speed = 13.4, MetresPerDegree = 111_320;

        /// <summary>
        /// Unlike MAUI, which returns the platform's cached fix or null, this always computes a
        /// point on a 1500 m circle round the centre, moving at 13.4 m/s, so one lap takes about 2π
        /// × 1500 / 13.4 ≈ 703 seconds; no permission is requested.
        /// </summary>
        public Task<Location?> GetLastKnownLocationAsync()
        {
            var angle = Speed * StandIn.Clock.Elapsed.TotalSeconds / Radius;
            var north = Radius * Math.Cos(angle);
            var east = Radius * Math.Sin(angle);
            return Task.FromResult<Location?>(new Location(
                CenterLatitude + north / MetresPerDegree,
                CenterLongitude + east / (MetresPerDegree * Math.Cos(CenterLatitude * Math.PI / 180)))
            {
                Altitude = 72,
                Accuracy = 5,
                Speed = Speed,
                Course = (Math.Atan2(Math.Cos(angle), -Math.Sin(angle)) * 180 / Math.PI + 360) % 360,
            });
        }
    }
}
