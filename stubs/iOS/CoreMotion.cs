// Stand-in for Apple's CoreMotion (Xamarin/.NET iOS binding): a motion manager whose device-motion updates come on a timer, with a magnetic field that turns slowly as in a car driving round a bend.
using Foundation;

namespace CoreMotion;

[Flags]
public enum CMAttitudeReferenceFrame : ulong { XArbitraryZVertical = 1, XArbitraryCorrectedZVertical = 2, XMagneticNorthZVertical = 4, XTrueNorthZVertical = 8 }

public enum CMMagneticFieldCalibrationAccuracy { Uncalibrated = -1, Low, Medium, High }

public struct CMMagneticField
{
    public double X, Y, Z;
    public override readonly string ToString() => $"({X:0.0}, {Y:0.0}, {Z:0.0}) µT";
}

public struct CMCalibratedMagneticField
{
    public CMMagneticField Field;
    public CMMagneticFieldCalibrationAccuracy Accuracy;
}

public class CMDeviceMotion : NSObject
{
    public CMCalibratedMagneticField MagneticField { get; init; }
}

public delegate void CMDeviceMotionHandler(CMDeviceMotion data, NSError error);

public class CMMotionManager : NSObject
{
    readonly DateTime started = DateTime.UtcNow;
    Timer? timer;

    /// <summary>
    /// Always true in this stub, whereas CoreMotion reports whether the device actually has a
    /// magnetometer.
    /// </summary>
    public bool MagnetometerAvailable => true;
    public double DeviceMotionUpdateInterval { get; set; } = 0.01;
    public double MagnetometerUpdateInterval { get; set; } = 0.01;

    /// <summary>
    /// The reference frame is ignored and the field is computed from elapsed time with accuracy
    /// always High, whereas CoreMotion reads the sensors and reports an uncalibrated field for
    /// frames that do not use the magnetometer.
    /// </summary>
    public void StartDeviceMotionUpdates(CMAttitudeReferenceFrame referenceFrame, NSOperationQueue queue, CMDeviceMotionHandler handler)
    {
        ArgumentNullException.ThrowIfNull(queue);
        StopDeviceMotionUpdates();
        var period = TimeSpan.FromSeconds(Math.Max(DeviceMotionUpdateInterval, 0.01));
        timer = new Timer(_ =>
        {
            var t = (DateTime.UtcNow - started).TotalSeconds;
            var heading = t * 0.05 + 0.3 * Math.Sin(t * 0.2);
            var field = new CMMagneticField { X = 20 * Math.Cos(heading), Y = -20 * Math.Sin(heading), Z = -42 + 1.5 * Math.Sin(t * 0.3) };
            var motion = new CMDeviceMotion { MagneticField = new() { Field = field, Accuracy = CMMagneticFieldCalibrationAccuracy.High } };
            queue.AddOperation(() => { if (timer != null) handler(motion, null!); });
        }, null, period, period);
    }

    public void StopDeviceMotionUpdates()
    {
        timer?.Dispose();
        timer = null;
    }

    public void StopMagnetometerUpdates() { }

    protected override void Dispose(bool disposing) => StopDeviceMotionUpdates();
}
