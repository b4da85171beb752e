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

/// <summary>
/// A view model whose page returns a result to its caller: the page closes when the view model raises Closed, or when the user goes back.
/// </summary>
public interface IModalResult : IClosable<ClosedEventArgs>
{
    /// <summary>Gets what the page returns when it closes; null when the user chose nothing.</summary>
    object? Result { get; }
}

/// <summary>
/// The base of the view models of pages that return a result.
/// </summary>
public abstract class ModalViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject, IModalResult
{
    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <inheritdoc />
    public virtual object? Result { get; protected set; }

    /// <summary>Closes the page with a result.</summary>
    protected void Close(bool dialogResult, object? result = null)
    {
        Result = result;
        Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
    }
}
