using Microsoft.Maui.ApplicationModel;

namespace OCTech.AppCore.Services;

/// <summary>Opens what the device's maker provides, such as its browser.</summary>
public interface IDeviceManufacturerService
{
    static IDeviceManufacturerService Instance { get; } = new BrowserService();

    void OpenURL(string url);

    private sealed class BrowserService : IDeviceManufacturerService
    {
        public void OpenURL(string url) => _ = Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
    }
}
