namespace OCTech.Mvvm.ViewModels;

/// <summary>
/// Tells that a view model's page closed, and whether the user accepted it.
/// </summary>
public class ClosedEventArgs(bool dialogResult) : EventArgs
{
    /// <summary>Gets a value indicating whether the user accepted the page.</summary>
    public bool DialogResult { get; } = dialogResult;
}

/// <summary>
/// A view model that tells when its page closes.
/// </summary>
public interface IClosable<TEventArgs> where TEventArgs : ClosedEventArgs
{
    /// <summary>Raised when the page closes.</summary>
    event EventHandler<TEventArgs>? Closed;
}
