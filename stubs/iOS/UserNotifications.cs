// Stand-in for Apple's UserNotifications (Xamarin/.NET iOS binding): a notification center that delivers requests when their triggers fire, asks its delegate how to present them, and keeps the delivered ones.
using Foundation;
using Microsoft.Maui.Dispatching;

namespace UserNotifications;

[Flags]
public enum UNAuthorizationOptions : ulong { None = 0, Badge = 1, Sound = 2, Alert = 4 }

[Flags]
public enum UNNotificationPresentationOptions : ulong { None = 0, Badge = 1, Sound = 2, Alert = 4, List = 8, Banner = 16 }

public class UNNotificationContent : NSObject
{
    public string Title { get; protected set; } = "";
    public string Body { get; protected set; } = "";
}

public class UNMutableNotificationContent : UNNotificationContent
{
    public new string Title { get => base.Title; set => base.Title = value ?? ""; }
    public new string Body { get => base.Body; set => base.Body = value ?? ""; }
}

public class UNNotificationTrigger : NSObject
{
    public bool Repeats { get; protected init; }
}

public class UNTimeIntervalNotificationTrigger : UNNotificationTrigger
{
    public double TimeInterval { get; private init; }
}

public class UNNotificationRequest : NSObject
{
    public string Identifier { get; private init; } = "";
    public UNNotificationContent Content { get; private init; } = new();
    public UNNotificationTrigger? Trigger { get; private init; }

    public static UNNotificationRequest FromIdentifier(string identifier, UNNotificationContent content, UNNotificationTrigger? trigger) => new() { Identifier = identifier, Content = content, Trigger = trigger };
}

public class UNNotification(UNNotificationRequest request) : NSObject
{
    public NSDate Date { get; } = NSDate.Now;
    public UNNotificationRequest Request { get; } = request;
    public UNNotificationPresentationOptions PresentationOptions { get; internal set; }
    public override string ToString() => $"{Request.Content.Title}: {Request.Content.Body}";
}

public interface IUNUserNotificationCenterDelegate
{
    void WillPresentNotification(UNUserNotificationCenter center, UNNotification notification, Action<UNNotificationPresentationOptions> completionHandler);
}

public class UNUserNotificationCenterDelegate : NSObject, IUNUserNotificationCenterDelegate
{
    public virtual void WillPresentNotification(UNUserNotificationCenter center, UNNotification notification, Action<UNNotificationPresentationOptions> completionHandler) => completionHandler(UNNotificationPresentationOptions.None);
}

public class UNUserNotificationCenter : NSObject
{
    readonly List<UNNotification> delivered = new();
    readonly Dictionary<string, IDispatcherTimer> pending = new();

    public static UNUserNotificationCenter Current { get; } = new();

    public IUNUserNotificationCenterDelegate? Delegate { get; set; }
    public UNAuthorizationOptions GrantedOptions { get; private set; }

    /// <summary>
    /// Every request is granted and its options are added without asking, whereas iOS asks the user
    /// once and the user may refuse.
    /// </summary>
    public void RequestAuthorization(UNAuthorizationOptions options, Action<bool, NSError> completionHandler) => Dispatcher.Main.Dispatch(() =>
    {
        GrantedOptions |= options;
        completionHandler(true, null!);
    });

    public void AddNotificationRequest(UNNotificationRequest request, Action<NSError>? completionHandler) => Dispatcher.Main.Dispatch(() =>
    {
        if (GrantedOptions == UNAuthorizationOptions.None)
        {
            completionHandler?.Invoke(new NSError("UNErrorDomain", 1, "Notifications are not allowed for this application"));
            return;
        }

        if (pending.Remove(request.Identifier, out var old)) old.Stop();
        if (request.Trigger is UNTimeIntervalNotificationTrigger interval)
        {
            var timer = pending[request.Identifier] = Dispatcher.Main.CreateTimer();
            timer.Interval = TimeSpan.FromSeconds(interval.TimeInterval);
            timer.IsRepeating = interval.Repeats;
            timer.Tick += (_, _) => Deliver(request);
            timer.Start();
        }
        else
        {
            Deliver(request);
        }

        completionHandler?.Invoke(null!);
    });

    public void GetDeliveredNotifications(Action<UNNotification[]> completionHandler) => completionHandler(delivered.ToArray());

    /// <summary>
    /// The delegate is asked on every delivery, whereas iOS asks it only while the app is in the
    /// foreground.
    /// </summary>
    void Deliver(UNNotificationRequest request)
    {
        if (request.Trigger?.Repeats != true) pending.Remove(request.Identifier);
        var notification = new UNNotification(request);
        delivered.RemoveAll(n => n.Request.Identifier == request.Identifier);
        delivered.Add(notification);
        Delegate?.WillPresentNotification(this, notification, options => notification.PresentationOptions = options);
    }
}
