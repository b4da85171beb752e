namespace OCTech.AppCore.Notifications;

/// <summary>A local notification: its title and text.</summary>
public sealed record Notification(string Title, string Message);
