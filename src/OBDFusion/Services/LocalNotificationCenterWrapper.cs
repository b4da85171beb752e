using OCTech.AppCore.Notifications;
using UserNotifications;

namespace OBDFusion.Services;

/// <summary>
/// Reaches the platform's notification center.
/// </summary>
internal static class MauiAppCompatWrapper
{
    /// <summary>Gets the notification center of the app.</summary>
    internal static UNUserNotificationCenter LocalNotificationCenter => UNUserNotificationCenter.Current;
}

/// <summary>
/// Shows local notifications through the platform's notification center.
/// </summary>
internal sealed class LocalNotificationCenterWrapper(UNUserNotificationCenter center)
{
    /// <summary>Asks to show alerts and shows the notification now.</summary>
    internal Task Show(Notification notification)
    {
        var shown = new TaskCompletionSource();
        center.RequestAuthorization(UNAuthorizationOptions.Alert | UNAuthorizationOptions.Sound, (_, _) =>
            center.AddNotificationRequest(UNNotificationRequest.FromIdentifier(Guid.NewGuid().ToString(),
                new UNMutableNotificationContent { Title = notification.Title, Body = notification.Message }, null), _ => shown.TrySetResult()));
        return shown.Task;
    }
}
