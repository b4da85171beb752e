using Microsoft.Maui.Devices.Sensors;

namespace OCTech.Utilities.Sensors;

/// <summary>The motion sensors the app reads.</summary>
public enum SensorMeasuringDevice
{
    Accelerometer,
    Gyroscope,
    Orientation,
    Magnetometer,
}

/// <summary>
/// Starts and stops the motion sensors and forwards their readings.
/// </summary>
public interface ISensorManagerService
{
    /// <summary>Gets or sets the receiver of accelerometer readings.</summary>
    EventHandler<AccelerometerChangedEventArgs>? OnAccelerometerReadingChanged { get; set; }

    /// <summary>Gets or sets the receiver of gyroscope readings.</summary>
    EventHandler<GyroscopeChangedEventArgs>? OnGyroscopeReadingChanged { get; set; }

    /// <summary>Gets or sets the receiver of orientation readings.</summary>
    EventHandler<OrientationSensorChangedEventArgs>? OnOrientationReadingChanged { get; set; }

    /// <summary>Gets or sets the receiver of magnetometer readings.</summary>
    EventHandler<MagnetometerChangedEventArgs>? OnMagnetometerReadingChanged { get; set; }

    /// <summary>Starts reading the devices.</summary>
    void Start(params SensorMeasuringDevice[] devices);

    /// <summary>Stops reading every device.</summary>
    void Stop();

    /// <summary>Prepares the sensors.</summary>
    void Initialize();

    /// <summary>Takes the current readings as zero.</summary>
    void ZeroSensors(int sampleTime = 3000);
}

/// <summary>
/// What every sensor manager keeps: which sensors exist, which are read, and who receives the readings.
/// </summary>
public abstract class SensorManagerBase
{
    public bool IsAccelerometerAvailable { get; protected set; } = Accelerometer.Default.IsSupported;
    public bool IsGyroscopeAvailable { get; protected set; } = Gyroscope.Default.IsSupported;
    public bool IsOrientationAvailable { get; protected set; } = OrientationSensor.Default.IsSupported;
    public bool IsMagnetometerAvailable { get; protected set; } = Magnetometer.Default.IsSupported;
    public bool IsMonitoringAccelerometer { get; protected set; }
    public bool IsMonitoringGyroscope { get; protected set; }
    public bool IsMonitoringOrientation { get; protected set; }
    public bool IsMonitoringMagnetometer { get; protected set; }

    /// <summary>Gets the devices that were asked for.</summary>
    public HashSet<SensorMeasuringDevice> SupportedDevices { get; } = [];

    public EventHandler<AccelerometerChangedEventArgs>? OnAccelerometerReadingChanged { get; set; }
    public EventHandler<GyroscopeChangedEventArgs>? OnGyroscopeReadingChanged { get; set; }
    public EventHandler<OrientationSensorChangedEventArgs>? OnOrientationReadingChanged { get; set; }
    public EventHandler<MagnetometerChangedEventArgs>? OnMagnetometerReadingChanged { get; set; }

    /// <summary>Starts reading the devices.</summary>
    public virtual void Start(params SensorMeasuringDevice[] devices) => SupportedDevices.UnionWith(devices);

    /// <summary>Stops reading every device.</summary>
    public virtual void Stop() => SupportedDevices.Clear();
}
