namespace OCTech.AppCore.Interfaces;

/// <summary>An event handler that the sender awaits.</summary>
public delegate Task AsyncEventHandler(object? sender, EventArgs e);

/// <summary>Something shown that its owner can ask to close.</summary>
public interface ICloseableAsync
{
    event AsyncEventHandler? CloseRequested;

    Task CloseAsync();

    Task Close() => CloseAsync();
}

/// <summary>A dialog that can be closed by its caller.</summary>
public interface ICloseableMessageDialog : ICloseableAsync
{
    event EventHandler? CloseRequested;

    void SetMessage(string message);

    void Close();
}

/// <summary>A progress dialog without a percentage.</summary>
public interface IProgressView
{
    void SetIndeterminateProgressState(string statusMessage, Action? cancel);

    Task CloseAsync();
}

/// <summary>A progress dialog with a percentage.</summary>
public interface IProgressBarView
{
    string StatusMessage { get; set; }

    double PercentComplete { get; set; }

    Task CloseAsync();
}

/// <summary>Told when a page it follows has closed.</summary>
public interface INotifyClosed
{
    void NotifyClosed();
}

/// <summary>A page that keeps its content clear of the screen's safe-area insets.</summary>
public interface IHandleSafeArea
{
}

/// <summary>Shows short notices that go away by themselves.</summary>
public interface IToastNotificationService
{
    void Show(string message, TimeSpan duration);
}
