/*
 * Decides how iOS presents a notification that arrives while the app is in the foreground. In
 * debug mode it first logs the notification's text and delivery time, split into date parts.
 * Whatever the settings or input, it then asks for alert, sound and badge presentation.
 */
using Foundation;
using OCTech.MAUI.AppCore;
using UserNotifications;

namespace OBDFusion;

/// <summary>
/// UNUserNotificationCenterDelegate so that we can customize what happens when we try to present a notification to the user while the app is open
/// https://developer.apple.com/documentation/usernotifications/unusernotificationcenterdelegate
/// https://learn.microsoft.com/en-us/xamarin/ios/app-fundamentals/local-notifications?tabs=macos
/// </summary>
public sealed class UserNotificationCenterDelegate : UNUserNotificationCenterDelegate
{
    /// <summary>
    /// Asks the delegate how to handle a notification that arrived while the app was running in the foreground.
    /// https://developer.apple.com/documentation/usernotifications/unusernotificationcenterdelegate/1649518-usernotificationcenter
    /// https://learn.microsoft.com/en-us/xamarin/ios/app-fundamentals/local-notifications?tabs=macos
    /// </summary>
    public override void WillPresentNotification(UNUserNotificationCenter center, UNNotification notification, Action<UNNotificationPresentationOptions> completionHandler)
    {
        if (notification != null)
        {
            // Logging needs all three: the DebugMode setting exists, it is true, and app services
            // are initialized so that the logger can be used.
            if (Settings.HasValue(nameof(ObdPreferences.DebugMode)) && Settings.Get(nameof(ObdPreferences.DebugMode), false) && AppServices.IsInitialized)
            {
                string? title = null;
                string? message = null;
                // Title and message come from the same content as body, so body is also logged as
                // "content" even when the content object is present.
                string? body = notification.Request?.Content?.Body;
                // Splits the delivery date into calendar parts. A null date gives empty strings
                // for each part in the log entry.
                NSDateComponents? dc = notification.Date is null
                    ? null
                    : NSCalendar.CurrentCalendar.Components(NSCalendarUnit.Year | NSCalendarUnit.Month | NSCalendarUnit.Day | NSCalendarUnit.Hour | NSCalendarUnit.Minute | NSCalendarUnit.Second, notification.Date);
                if (notification.Request?.Content != null)
                {
                    UNNotificationContent content = notification.Request.Content;
                    title = content.Title;
                    message = content.Body;
                }
                // The log call is started but not awaited, so presentation is never delayed by
                // logging. Its failures go unobserved here.
                _ = AppServices.Logger.LogEventAsync("MyUNUserNotificationCenterDelegate ", new(DateTime.Now)
                {
                    { "content", body ?? string.Empty },
                    { "year", dc?.Year.ToString() ?? string.Empty },
                    { "month", dc?.Month.ToString() ?? string.Empty },
                    { "day",dc?.Day.ToString() ?? string.Empty },
                    { "hour", dc?.Hour.ToString() ?? string.Empty },
                    { "minute", dc?.Minute.ToString()?? string.Empty },
                    { "second", dc?.Second.ToString()?? string.Empty },
                    { "timestamp", DateTime.Now.ToString() },
                    { nameof(title), title ?? string.Empty },
                    { nameof(message), message ?? string.Empty },
                });
            }
        }
        // Reached on every path, including a null notification, so iOS always gets an answer.
        completionHandler(
                UNNotificationPresentationOptions.Alert
                | UNNotificationPresentationOptions.Sound
                | UNNotificationPresentationOptions.Badge);
    }
}
