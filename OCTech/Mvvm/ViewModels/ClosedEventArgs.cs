/*
 * Dialog-closing contracts: event args carrying the dialog result, a closable interface, and a
 * modal base class that stores a result object before it announces the close.
 */
namespace OCTech.Mvvm.ViewModels;

public class ClosedEventArgs(bool dialogResult) : EventArgs
{
    public bool DialogResult { get; } = dialogResult;
}

public interface IClosable<TEventArgs> where TEventArgs : ClosedEventArgs
{
    event EventHandler<TEventArgs>? Closed;
}

public interface IModalResult : IClosable<ClosedEventArgs>
{
    object? Result { get; }
}

public abstract class ModalViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject, IModalResult
{
    public event EventHandler<ClosedEventArgs>? Closed;

    public virtual object? Result { get; protected set; }

    protected void Close(bool dialogResult, object? result = null)
    {
        // Result is set before Closed fires, so handlers can read it.
        Result = result;
        Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
    }
}
