// Stand-in for Microsoft.Maui.Devices: an iOS phone with a portrait display whose changes a test can make, and a vibration motor that records its calls.
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace Microsoft.Maui.Devices;

public readonly struct DevicePlatform : IEquatable<DevicePlatform>
{
    readonly string name;

    DevicePlatform(string name) => this.name = name;

    public static DevicePlatform Android { get; } = new("Android");
    public static DevicePlatform iOS { get; } = new("iOS");
    public static DevicePlatform MacCatalyst { get; } = new("MacCatalyst");
    public static DevicePlatform WinUI { get; } = new("WinUI");

    public bool Equals(DevicePlatform other) => name == other.name;

    public override bool Equals(object? obj) => obj is DevicePlatform other && Equals(other);

    public override int GetHashCode() => name?.GetHashCode() ?? 0;

    public override string ToString() => name ?? string.Empty;

    public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

    public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
}

public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
{
    readonly string name;

    DeviceIdiom(string name) => this.name = name;

    public static DeviceIdiom Phone { get; } = new("Phone");
    public static DeviceIdiom Tablet { get; } = new("Tablet");
    public static DeviceIdiom Desktop { get; } = new("Desktop");

    public bool Equals(DeviceIdiom other) => name == other.name;

    public override bool Equals(object? obj) => obj is DeviceIdiom other && Equals(other);

    public override int GetHashCode() => name?.GetHashCode() ?? 0;

    public override string ToString() => name ?? string.Empty;

    public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

    public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
}

public interface IDeviceInfo
{
    DevicePlatform Platform { get; }
    DeviceIdiom Idiom { get; }
}

public static class DeviceInfo
{
    public static IDeviceInfo Current { get; } = new DeviceInfoImplementation();

    public static DevicePlatform Platform => Current.Platform;

    sealed class DeviceInfoImplementation : IDeviceInfo
    {
        /// <summary>
        /// Fixed values: every run reports an iOS phone, unlike MAUI, which reports the device the
        /// app runs on.
        /// </summary>
        public DevicePlatform Platform => DevicePlatform.iOS;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
    }
}

public enum DisplayOrientation { Unknown, Portrait, Landscape }

public enum DisplayRotation { Unknown, Rotation0, Rotation90, Rotation180, Rotation270 }

public readonly struct DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
{
    public double Width { get; } = width;
    public double Height { get; } = height;
    public double Density { get; } = density;
    public DisplayOrientation Orientation { get; } = orientation;
    public DisplayRotation Rotation { get; } = rotation;

    public override string ToString() => $"Height: {Height}, Width: {Width}, Density: {Density}, Orientation: {Orientation}, Rotation: {Rotation}";
}

public class DisplayInfoChangedEventArgs(DisplayInfo displayInfo) : EventArgs
{
    public DisplayInfo DisplayInfo { get; } = displayInfo;
}

public interface IDeviceDisplay
{
    bool KeepScreenOn { get; set; }
    DisplayInfo MainDisplayInfo { get; }
    event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
}

public static class DeviceDisplay
{
    static readonly DeviceDisplayImplementation Display = new();

    public static IDeviceDisplay Current => Display;

    public static DisplayInfo MainDisplayInfo => Display.MainDisplayInfo;

    public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged
    {
        add => Display.MainDisplayInfoChanged += value;
        remove => Display.MainDisplayInfoChanged -= value;
    }

    public static void SetStandInDisplayInfo(DisplayInfo displayInfo)
    {
        Display.MainDisplayInfo = displayInfo;
        // Windows are resized to the display size in device-independent units, so the default 1170
        // by 2532 at density 3 gives 390 by 844; the resize and the event run on the main
        // dispatcher when it is running, otherwise at once on the caller's thread.
        StandIn.Post(() =>
        {
            foreach (var window in Application.Current?.Windows.ToArray() ?? [])
            {
                window.Resize(displayInfo.Width / displayInfo.Density, displayInfo.Height / displayInfo.Density);
            }

            Display.Raise(displayInfo);
        });
    }

    sealed class DeviceDisplayImplementation : IDeviceDisplay
    {
        /// <summary>
        /// KeepScreenOn is only stored here; the screen is not affected.
        /// </summary>
        public bool KeepScreenOn { get; set; }
        public DisplayInfo MainDisplayInfo { get; set; } = new(1170, 2532, 3, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
        public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged;

        public void Raise(DisplayInfo displayInfo) => MainDisplayInfoChanged?.Invoke(this, new DisplayInfoChangedEventArgs(displayInfo));
    }
}

public interface IVibration
{
    void Vibrate(TimeSpan duration);
}

public static class Vibration
{
    public static IVibration Default { get; } = new VibrationImplementation();

    public static List<TimeSpan> Vibrations { get; } = new();

    sealed class VibrationImplementation : IVibration
    {
        /// <summary>
        /// Nothing vibrates; each duration is only appended to Vibrations.
        /// </summary>
        public void Vibrate(TimeSpan duration) => StandIn.Record(Vibrations, duration);
    }
}
