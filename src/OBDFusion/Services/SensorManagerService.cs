/*
 * Starts and stops the MAUI device sensors (accelerometer, gyroscope, orientation and
 * magnetometer) on request, and re-raises each platform reading event as this service's own event.
 * Start calls base.Start first, then subscribes to and starts each requested sensor, setting its
 * IsMonitoring flag. Stop walks the enum values found in SupportedDevices, plus the accelerometer,
 * and detaches each sensor the platform reports as monitoring. Only then does Stop call base.Stop,
 * and the flags track which sensors this service has attached.
 */
namespace OBDFusion.Services;

using Microsoft.Maui.Devices.Sensors;
using OCTech.AppCore.Services;
using OCTech.Utilities.Locations;
using OCTech.Utilities.Sensors;
using OCTech.Utilities.Services;
using Syncfusion.Maui.ListView;
using System;
using System.Linq;

public sealed class SensorManagerService : SensorManagerBase, ISensorManagerService
{
    public sealed override void Start(params SensorMeasuringDevice[] devices)
    {
        base.Start(devices);

        foreach (var device in devices)
        {
            switch (device)
            {
                case SensorMeasuringDevice.Accelerometer:
                    // A sensor is started only when it is available and not yet monitored. A
                    // repeated request for a running sensor therefore adds no second handler and
                    // does not restart it. Unavailable sensors are skipped without error.
                    if (IsAccelerometerAvailable && !IsMonitoringAccelerometer)
                    {
                        Accelerometer.Default.ReadingChanged += Accelerometer_ReadingChanged;
                        Accelerometer.Default.Start(SensorSpeed.Default);
                        IsMonitoringAccelerometer = true;
                    }
                    break;

                case SensorMeasuringDevice.Gyroscope:
                    if (IsGyroscopeAvailable && !IsMonitoringGyroscope)
                    {
                        Gyroscope.Default.ReadingChanged += Gyroscope_ReadingChanged;
                        Gyroscope.Default.Start(SensorSpeed.Default);
                        IsMonitoringGyroscope = true;
                    }
                    break;

                case SensorMeasuringDevice.Orientation:
                    if (IsOrientationAvailable && !IsMonitoringOrientation)
                    {
                        OrientationSensor.Default.ReadingChanged += Orientation_ReadingChanged;
                        OrientationSensor.Default.Start(SensorSpeed.Default);
                        IsMonitoringOrientation = true;
                    }
                    break;

                case SensorMeasuringDevice.Magnetometer:
                    if (IsMagnetometerAvailable && !IsMonitoringMagnetometer)
                    {
                        Magnetometer.Default.ReadingChanged += Magnetometer_ReadingChanged;
                        Magnetometer.Default.Start(SensorSpeed.Default);
                        IsMonitoringMagnetometer = true;
                    }
                    break;
            }
        }
    }

    public sealed override void Stop()
    {
        // The accelerometer is visited even when it is absent from SupportedDevices. For example,
        // with SupportedDevices = {Gyroscope}, the loop handles Accelerometer and Gyroscope only.
        foreach (SensorMeasuringDevice device in Enum.GetValues<SensorMeasuringDevice>().Where(x => SupportedDevices.Contains(x) || x == SensorMeasuringDevice.Accelerometer))
        {
            stopMonitoringDevice(device);
        }

        // base.Stop runs last, after each monitoring sensor has been unsubscribed and stopped.
        base.Stop();
    }

    /// <summary>
    /// Each case checks the platform sensor's own IsMonitoring rather than this class's flag. A
    /// sensor that is running for any reason is therefore stopped here too, and its flag is cleared
    /// only when a stop actually happens.
    /// </summary>
    private void stopMonitoringDevice(SensorMeasuringDevice device)
    {
        switch (device)
        {
            case SensorMeasuringDevice.Accelerometer:
                if (Accelerometer.Default.IsMonitoring)
                {
                    Accelerometer.Default.ReadingChanged -= Accelerometer_ReadingChanged;
                    Accelerometer.Default.Stop();
                    IsMonitoringAccelerometer = false;
                }
                break;

            case SensorMeasuringDevice.Gyroscope:
                if (Gyroscope.Default.IsMonitoring)
                {
                    Gyroscope.Default.ReadingChanged -= Gyroscope_ReadingChanged;
                    Gyroscope.Default.Stop();
                    IsMonitoringGyroscope = false;
                }
                break;

            case SensorMeasuringDevice.Orientation:
                if (OrientationSensor.Default.IsMonitoring)
                {
                    OrientationSensor.Default.ReadingChanged -= Orientation_ReadingChanged;
                    OrientationSensor.Default.Stop();
                    IsMonitoringOrientation = false;
                }
                break;

            case SensorMeasuringDevice.Magnetometer:
                if (Magnetometer.Default.IsMonitoring)
                {
                    Magnetometer.Default.ReadingChanged -= Magnetometer_ReadingChanged;
                    Magnetometer.Default.Stop();
                    IsMonitoringMagnetometer = false;
                }
                break;
        }
    }

    /// <summary>
    /// Each forwarder re-raises the reading with this service as sender and the platform's original
    /// event args. The null-conditional invoke makes it a no-op when nothing is subscribed.
    /// </summary>
    private void Accelerometer_ReadingChanged(object? sender, AccelerometerChangedEventArgs e) =>
        OnAccelerometerReadingChanged?.Invoke(this, e);

    private void Gyroscope_ReadingChanged(object? sender, GyroscopeChangedEventArgs e) =>
        OnGyroscopeReadingChanged?.Invoke(this, e);

    private void Orientation_ReadingChanged(object? sender, OrientationSensorChangedEventArgs e) =>
        OnOrientationReadingChanged?.Invoke(this, e);

    private void Magnetometer_ReadingChanged(object? sender, MagnetometerChangedEventArgs e) =>
        OnMagnetometerReadingChanged?.Invoke(this, e);

    void ISensorManagerService.Initialize()
    {

    }

    void ISensorManagerService.ZeroSensors(int sampleTime = 3000)
    {

    }
}
