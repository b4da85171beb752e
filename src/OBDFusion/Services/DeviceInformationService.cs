using OCTech.AppCore.Services;

namespace OBDFusion.Services;

/// <summary>
/// Provides information about the device platform, such as whether it is running on Android, iOS, or Windows.
/// It also determines if the device is a tablet, desktop, or phone based on the current device information.
/// </summary>
public sealed class DeviceInformationService : IDeviceInformationService
{
    public bool IsAndroid => DeviceInfo.Current.Platform == DevicePlatform.Android;
    public bool IsiOS => DeviceInfo.Current.Platform == DevicePlatform.iOS;
    public bool IsWindows => DeviceInfo.Current.Platform == DevicePlatform.WinUI;
    /// <summary>
    /// Width divided by density gives device-independent units. For example, 1600 px at density 2.0
    /// is 800, so it counts as a tablet, while exactly 600 does not.
    /// </summary>
    public bool IsTablet => DeviceDisplay.Current.MainDisplayInfo.Width / DeviceDisplay.Current.MainDisplayInfo.Density > 600;
    public bool IsDesktop => DeviceInfo.Current.Idiom == DeviceIdiom.Desktop;
    public bool IsPhone => DeviceInfo.Current.Idiom == DeviceIdiom.Phone;
}
