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

/// <summary>Starts and stops the motion sensors and forwards their readings.</summary>
public interface ISensorManagerService
{
    EventHandler<AccelerometerChangedEventArgs>? OnAccelerometerReadingChanged { get; set; }

    EventHandler<GyroscopeChangedEventArgs>? OnGyroscopeReadingChanged { get; set; }

    EventHandler<OrientationSensorChangedEventArgs>? OnOrientationReadingChanged { get; set; }

    EventHandler<MagnetometerChangedEventArgs>? OnMagnetometerReadingChanged { get; set; }

    void Start(params SensorMeasuringDevice[] devices);

    void Stop();

    void Initialize();

    void ZeroSensors(int sampleTime = 3000);
}

/// <summary>What every sensor manager keeps: which sensors exist, which are read, and who receives the readings.</summary>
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

    public HashSet<SensorMeasuringDevice> SupportedDevices { get; } = [];

    public EventHandler<AccelerometerChangedEventArgs>? OnAccelerometerReadingChanged { get; set; }
    public EventHandler<GyroscopeChangedEventArgs>? OnGyroscopeReadingChanged { get; set; }
    public EventHandler<OrientationSensorChangedEventArgs>? OnOrientationReadingChanged { get; set; }
    public EventHandler<MagnetometerChangedEventArgs>? OnMagnetometerReadingChanged { get; set; }

    public virtual void Start(params SensorMeasuringDevice[] devices) => SupportedDevices.UnionWith(devices);

    public virtual void Stop() => SupportedDevices.Clear();
}
