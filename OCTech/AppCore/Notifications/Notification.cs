/*
 * A title and message pair; AlertMonitor uses the PID name as the title.
 */
namespace OCTech.AppCore.Notifications;

public sealed record Notification(string Title, string Message);
