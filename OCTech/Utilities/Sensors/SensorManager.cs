/*
 * Describes the device's motion sensors: which of the four are present, which are being monitored,
 * and the callbacks for their readings. SensorManagerBase sets the availability flags once at
 * construction from each platform sensor's IsSupported; only derived classes set the monitoring
 * flags. Its Start only adds the requested devices to SupportedDevices, and Stop empties that set.
 */
using Microsoft.Maui.Devices.Sensors;

namespace OCTech.Utilities.Sensors;

public enum SensorMeasuringDevice
{
    Accelerometer,
    Gyroscope,
    Orientation,
    Magnetometer,
}

public interface ISensorManagerService
{
    /// <summary>
    /// These are settable delegate properties, not events, so assigning one replaces any earlier
    /// handler.
    /// </summary>
    EventHandler<AccelerometerChangedEventArgs>? OnAccelerometerReadingChanged { get; set; }

    EventHandler<GyroscopeChangedEventArgs>? OnGyroscopeReadingChanged { get; set; }

    EventHandler<OrientationSensorChangedEventArgs>? OnOrientationReadingChanged { get; set; }

    EventHandler<MagnetometerChangedEventArgs>? OnMagnetometerReadingChanged { get; set; }

    void Start(params SensorMeasuringDevice[] devices);

    void Stop();

    void Initialize();

    void ZeroSensors(int sampleTime = 3000);
}

public abstract class SensorManagerBase
{
    /// <summary>
    /// Captured once at construction; derived classes may overwrite them.
    /// </summary>
    public bool IsAccelerometerAvailable { get; protected set; } = Accelerometer.Default.IsSupported;
    public bool IsGyroscopeAvailable { get; protected set; } = Gyroscope.Default.IsSupported;
    public bool IsOrientationAvailable { get; protected set; } = OrientationSensor.Default.IsSupported;
    public bool IsMagnetometerAvailable { get; protected set; } = Magnetometer.Default.IsSupported;
    public bool IsMonitoringAccelerometer { get; protected set; }
    public bool IsMonitoringGyroscope { get; protected set; }
    public bool IsMonitoringOrientation { get; protected set; }
    public bool IsMonitoringMagnetometer { get; protected set; }

    /// <summary>
    /// Holds the devices passed to Start, not the ones the hardware supports; duplicate requests
    /// collapse into one entry.
    /// </summary>
    public HashSet<SensorMeasuringDevice> SupportedDevices { get; } = [];

    public EventHandler<AccelerometerChangedEventArgs>? OnAccelerometerReadingChanged { get; set; }
    public EventHandler<GyroscopeChangedEventArgs>? OnGyroscopeReadingChanged { get; set; }
    public EventHandler<OrientationSensorChangedEventArgs>? OnOrientationReadingChanged { get; set; }
    public EventHandler<MagnetometerChangedEventArgs>? OnMagnetometerReadingChanged { get; set; }

    public virtual void Start(params SensorMeasuringDevice[] devices) => SupportedDevices.UnionWith(devices);

    public virtual void Stop() => SupportedDevices.Clear();
}
