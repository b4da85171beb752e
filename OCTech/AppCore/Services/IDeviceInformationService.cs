namespace OCTech.AppCore.Services;

/// <summary>Tells what kind of device the app runs on.</summary>
public interface IDeviceInformationService
{
    bool IsAndroid { get; }

    bool IsiOS { get; }

    bool IsWindows { get; }

    bool IsTablet { get; }

    bool IsDesktop { get; }

    bool IsPhone { get; }
}
