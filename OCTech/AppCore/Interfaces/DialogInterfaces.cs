/*
 * Contracts for closable dialogs, progress views, close notifications and toasts. IHandleSafeArea
 * has no members and only marks a type.
 */
namespace OCTech.AppCore.Interfaces;

public delegate Task AsyncEventHandler(object? sender, EventArgs e);

public interface ICloseableAsync
{
    event AsyncEventHandler? CloseRequested;

    Task CloseAsync();

    Task Close() => CloseAsync();
}

/// <summary>
/// Redeclares CloseRequested as EventHandler and Close as returning void, alongside the inherited
/// async event and Task Close. An implementer must supply both pairs and implement at least one of
/// each explicitly.
/// </summary>
public interface ICloseableMessageDialog : ICloseableAsync
{
    event EventHandler? CloseRequested;

    void SetMessage(string message);

    void Close();
}

public interface IProgressView
{
    void SetIndeterminateProgressState(string statusMessage, Action? cancel);

    Task CloseAsync();
}

public interface IProgressBarView
{
    string StatusMessage { get; set; }

    double PercentComplete { get; set; }

    Task CloseAsync();
}

public interface INotifyClosed
{
    void NotifyClosed();
}

public interface IHandleSafeArea
{
}

public interface IToastNotificationService
{
    void Show(string message, TimeSpan duration);
}
