/*
 * Flags for the running platform and the device's form factor.
 */
namespace OCTech.AppCore.Services;

public interface IDeviceInformationService
{
    bool IsAndroid { get; }

    bool IsiOS { get; }

    bool IsWindows { get; }

    bool IsTablet { get; }

    bool IsDesktop { get; }

    bool IsPhone { get; }
}
