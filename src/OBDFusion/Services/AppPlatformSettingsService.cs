/*
 * Opens the operating system's settings page for this app through MAUI AppInfo.
 */
using Microsoft.Maui.ApplicationModel;

namespace OBDFusion.Services;

public sealed class AppPlatformSettingsService : IAppPlatformSettingsService
{
    public void ShowSettingsUI() => AppInfo.Current.ShowSettingsUI();
}
