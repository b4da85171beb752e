namespace OCTech.Maui.Core;

/// <summary>
/// The device the app runs on.
/// </summary>
public sealed class DeviceInfo
{
    /// <summary>Gets the device the app runs on.</summary>
    public static DeviceInfo Current { get; } = new();

    /// <summary>Gets the device's platform.</summary>
    public Microsoft.Maui.Devices.DevicePlatform DevicePlatform => Microsoft.Maui.Devices.DeviceInfo.Platform;
}
