namespace OCTech.AppCore.Services;

/// <summary>
/// Tells what kind of device the app runs on.
/// </summary>
public interface IDeviceInformationService
{
    /// <summary>Gets a value indicating whether the app runs on Android.</summary>
    bool IsAndroid { get; }

    /// <summary>Gets a value indicating whether the app runs on iOS.</summary>
    bool IsiOS { get; }

    /// <summary>Gets a value indicating whether the app runs on Windows.</summary>
    bool IsWindows { get; }

    /// <summary>Gets a value indicating whether the device is a tablet.</summary>
    bool IsTablet { get; }

    /// <summary>Gets a value indicating whether the device is a desktop.</summary>
    bool IsDesktop { get; }

    /// <summary>Gets a value indicating whether the device is a phone.</summary>
    bool IsPhone { get; }
}
