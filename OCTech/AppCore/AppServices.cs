/*
 * Holds app-wide static access points: a settable toast service, and LogError, which resolves
 * IErrorService from the current application's services and does nothing when either is absent.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;

namespace OCTech.AppCore;

public static class AppServices
{
    public static IToastNotificationService? ToastNotificationService { get; set; }
}

[System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1708", Justification = "The library's name.")]
public static class globals
{
    public static void LogError(Exception exception) =>
        IPlatformApplication.Current?.Services.GetService<IErrorService>()?.LogError(exception);
}
