using OCTech.AppCore.Notifications;
using UserNotifications;

namespace OBDFusion.Services;

/// <summary>
/// Reaches the platform's notification center.
/// </summary>
internal static class MauiAppCompatWrapper
{
    internal static UNUserNotificationCenter LocalNotificationCenter => UNUserNotificationCenter.Current;
}

/// <summary>
/// Shows local notifications: asks the notification center to show alerts, then adds the notification.
/// </summary>
internal sealed class LocalNotificationCenterWrapper(UNUserNotificationCenter center)
{
    internal Task Show(Notification notification)
    {
        var shown = new TaskCompletionSource();
        center.RequestAuthorization(UNAuthorizationOptions.Alert | UNAuthorizationOptions.Sound, (_, _) =>
            center.AddNotificationRequest(UNNotificationRequest.FromIdentifier(Guid.NewGuid().ToString(),
                new UNMutableNotificationContent { Title = notification.Title, Body = notification.Message }, null), _ => shown.TrySetResult()));
        return shown.Task;
    }
}
