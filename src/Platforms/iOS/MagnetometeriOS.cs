/*
 * Implements the MAUI magnetometer contract on iOS using Core Motion device-motion updates. Start
 * lazily creates the motion manager, sets the update intervals from the requested speed and
 * subscribes DeviceMotionHandler. Each callback rounds the calibrated field to one decimal and
 * raises ReadingChanged. Stop ends updates and disposes the manager, so the next Start creates a
 * fresh one.
 */
using System.Runtime.CompilerServices;
using CoreMotion;
using Foundation;
using Microsoft.Maui.Devices.Sensors;
using OCTech.Core.Logging;

namespace OBDFusion.Platforms.iOS;

sealed internal class MagnetometeriOS : IMagnetometer
{
    private readonly IMessageLogService messageLogService;
    private CMMotionManager motionManager;
    /// <summary>
    /// Cached after the first query; stays null until IsSupported is read.
    /// </summary>
    private bool? isSupported;
    private bool isMonitoring;

    private event EventHandler<MagnetometerChangedEventArgs> readingChanged;

    /// <summary>
    /// Creates the manager on first use, including after Stop has disposed and cleared it.
    /// </summary>
    private CMMotionManager MotionManager => motionManager ??= new CMMotionManager();

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal MagnetometeriOS(IMessageLogService messageLogService)
    {
        this.messageLogService = messageLogService;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start(SensorSpeed sensorSpeed)
    {
        if (IsMonitoring)
            return;

        CMMotionManager motionManager = MotionManager;

        // Without a magnetometer, Start returns leaving IsMonitoring false.
        if (!motionManager.MagnetometerAvailable)
            return;

        // Intervals in seconds per speed: Fastest 0, Game 0.15, UI 0.3, and 0.4 for any other
        // value.
        motionManager.MagnetometerUpdateInterval = sensorSpeed switch
        {
            SensorSpeed.Fastest => 0.0,
            SensorSpeed.Game => 0.15,
            SensorSpeed.UI => 0.3,
            _ => 0.4
        };
        motionManager.DeviceMotionUpdateInterval = sensorSpeed switch
        {
            SensorSpeed.Fastest => 0.0,
            SensorSpeed.Game => 0.15,
            SensorSpeed.UI => 0.3,
            _ => 0.4
        };

        // Callbacks are delivered on the operation queue that is current when Start is called.
        motionManager.StartDeviceMotionUpdates(CMAttitudeReferenceFrame.XMagneticNorthZVertical, NSOperationQueue.CurrentQueue, DeviceMotionHandler);

        IsMonitoring = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Stop()
    {
        if (!IsMonitoring)
            return;

        IsMonitoring = false;
        motionManager.StopMagnetometerUpdates();
        motionManager.StopDeviceMotionUpdates();
        // The field is cleared after Dispose so that MotionManager builds a new instance next
        // time.
        motionManager.Dispose();
        motionManager = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DeviceMotionHandler(CMDeviceMotion data, NSError error)
    {
        if (data == null)
            return;

        // Each axis is rounded to one decimal place, so 23.46 becomes 23.5; the error argument is
        // not checked, only a null sample is skipped.
        float x = (float)Math.Round(data.MagneticField.Field.X, 1);
        float y = (float)Math.Round(data.MagneticField.Field.Y, 1);
        float z = (float)Math.Round(data.MagneticField.Field.Z, 1);

        MagnetometerData calculated = new(x, y, z);

        readingChanged?.Invoke(this, new MagnetometerChangedEventArgs(calculated));
    }

    public bool IsSupported
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => isSupported ??= MotionManager.MagnetometerAvailable;
    }

    public bool IsMonitoring
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => isMonitoring;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set => isMonitoring = value;
    }

    public event EventHandler<MagnetometerChangedEventArgs> ReadingChanged
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        add => readingChanged += value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        remove => readingChanged -= value;
    }
}
