namespace OCTech.AppCore.Services;

/// <summary>Shows local notifications to the user.</summary>
public interface INotificationService
{
    Task ShowAsync(Notifications.Notification notification);
}

/// <summary>Runs a page's work on its dispatcher.</summary>
public interface IDispatcherService
{
}

/// <summary>Logs a page's events.</summary>
public interface ILoggerService
{
}
