/*
 * Opens a URL in the system-preferred browser through a static default instance, without waiting
 * for the launch to finish.
 */
using Microsoft.Maui.ApplicationModel;

namespace OCTech.AppCore.Services;

public interface IDeviceManufacturerService
{
    static IDeviceManufacturerService Instance { get; } = new BrowserService();

    void OpenURL(string url);

    private sealed class BrowserService : IDeviceManufacturerService
    {
        public void OpenURL(string url) => _ = Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
    }
}
