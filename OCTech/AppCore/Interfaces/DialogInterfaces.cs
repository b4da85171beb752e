namespace OCTech.AppCore.Interfaces;

/// <summary>
/// An event handler that the sender awaits.
/// </summary>
public delegate Task AsyncEventHandler(object? sender, EventArgs e);

/// <summary>
/// Something shown that its owner can ask to close.
/// </summary>
public interface ICloseableAsync
{
    event AsyncEventHandler? CloseRequested;

    Task CloseAsync();
}

/// <summary>
/// A dialog that can be closed by its caller.
/// </summary>
public interface ICloseableMessageDialog : ICloseableAsync
{
    /// <summary>Raised when the user asks to close the dialog.</summary>
    event EventHandler? CloseRequested;

    /// <summary>Changes the message shown.</summary>
    void SetMessage(string message);

    /// <summary>Closes the dialog.</summary>
    void Close();
}

/// <summary>
/// A progress dialog without a percentage.
/// </summary>
public interface IProgressView
{
    /// <summary>Shows a status without a percentage; a cancel action if given.</summary>
    void SetIndeterminateProgressState(string statusMessage, Action? cancel);

    /// <summary>Closes the dialog.</summary>
    Task CloseAsync();
}

/// <summary>
/// A progress dialog with a percentage.
/// </summary>
public interface IProgressBarView
{
    /// <summary>Gets or sets the status shown.</summary>
    string StatusMessage { get; set; }

    /// <summary>Gets or sets the progress, from 0 to 100.</summary>
    double PercentComplete { get; set; }

    /// <summary>Closes the dialog.</summary>
    Task CloseAsync();
}
