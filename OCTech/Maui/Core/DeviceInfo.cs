/*
 * Singleton wrapper exposing the platform reported by MAUI's static device info.
 */
namespace OCTech.Maui.Core;

public sealed class DeviceInfo
{
    public static DeviceInfo Current { get; } = new();

    public Microsoft.Maui.Devices.DevicePlatform DevicePlatform => Microsoft.Maui.Devices.DeviceInfo.Platform;
}
