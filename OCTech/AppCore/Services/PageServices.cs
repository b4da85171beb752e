/*
 * Page-level service contracts. Only notifications declare a member.
 */
namespace OCTech.AppCore.Services;

public interface INotificationService
{
    Task ShowAsync(Notifications.Notification notification);
}

public interface IDispatcherService
{
}

public interface ILoggerService
{
}
