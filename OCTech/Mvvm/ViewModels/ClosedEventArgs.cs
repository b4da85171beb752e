namespace OCTech.Mvvm.ViewModels;

/// <summary>Tells that a view model's page closed, and whether the user accepted it.</summary>
public class ClosedEventArgs(bool dialogResult) : EventArgs
{
    public bool DialogResult { get; } = dialogResult;
}

/// <summary>A view model that tells when its page closes.</summary>
public interface IClosable<TEventArgs> where TEventArgs : ClosedEventArgs
{
    event EventHandler<TEventArgs>? Closed;
}

/// <summary>A view model whose page returns a result to its caller: the page closes when the view model raises Closed, or when the user goes back.</summary>
public interface IModalResult : IClosable<ClosedEventArgs>
{
    object? Result { get; }
}

/// <summary>The base of the view models of pages that return a result.</summary>
public abstract class ModalViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject, IModalResult
{
    public event EventHandler<ClosedEventArgs>? Closed;

    public virtual object? Result { get; protected set; }

    protected void Close(bool dialogResult, object? result = null)
    {
        Result = result;
        Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
    }
}
