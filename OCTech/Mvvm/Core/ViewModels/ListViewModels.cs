using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.Mvvm.ViewModels;

namespace OCTech.Mvvm.Core.ViewModels;

/// <summary>
/// A list of name and details rows, for example a trouble code's self-help.
/// </summary>
public class NameDetailsCollectionViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>Tells that the page closed.</summary>
    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
}

/// <summary>
/// A grouped list of name and details rows with images.
/// </summary>
public class NameDetailsImageGroupedViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>Tells that the page closed.</summary>
    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
}

/// <summary>
/// A simple list the user picks from.
/// </summary>
public class SimpleListViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>Tells that the page closed.</summary>
    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
}
