using Microsoft.Maui.ApplicationModel;

namespace OCTech.AppCore.Services;

/// <summary>
/// Opens what the device's maker provides, such as its browser.
/// </summary>
public interface IDeviceManufacturerService
{
    /// <summary>Gets the service of the device.</summary>
    static IDeviceManufacturerService Instance { get; } = new BrowserService();

    /// <summary>Opens a web page in the browser.</summary>
    void OpenURL(string url);

    private sealed class BrowserService : IDeviceManufacturerService
    {
        public void OpenURL(string url) => _ = Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
    }
}
