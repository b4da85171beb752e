using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;

namespace OCTech.AppCore;

/// <summary>The app-wide services that code without a service provider reaches.</summary>
public static class AppServices
{
    public static IToastNotificationService? ToastNotificationService { get; set; }
}

/// <summary>App-wide helpers.</summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1708", Justification = "The library's name.")]
public static class globals
{
    public static void LogError(Exception exception) =>
        IPlatformApplication.Current?.Services.GetService<IErrorService>()?.LogError(exception);
}
