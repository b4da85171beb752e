using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;

namespace OCTech.AppCore;

/// <summary>
/// The app-wide services that code without a service provider reaches.
/// </summary>
public static class AppServices
{
    /// <summary>Gets or sets the service that shows short notices, if the app has one.</summary>
    public static IToastNotificationService? ToastNotificationService { get; set; }
}

/// <summary>
/// App-wide helpers.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1708", Justification = "The library's name.")]
public static class globals
{
    /// <summary>Logs an exception with the app's error service.</summary>
    public static void LogError(Exception exception) =>
        IPlatformApplication.Current?.Services.GetService<IErrorService>()?.LogError(exception);
}
