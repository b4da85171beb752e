using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.Core.ViewModels;

/// <summary>
/// A view model that tells its children when to refresh.
/// </summary>
public interface IObservableViewModel : INotifyPropertyChanged
{
    /// <summary>Tells the children to refresh: raises a change of "Refresh".</summary>
    void Refresh();
}

/// <summary>
/// The base of the app's view models: property changes, and a refresh request its children follow.
/// </summary>
public abstract class ObservableViewModel : ObservableObject, IObservableViewModel, IDisposable
{
    /// <inheritdoc />
    public void Refresh() => OnPropertyChanged(nameof(Refresh));

    /// <summary>Stores a value and raises the change of <paramref name="propertyName"/> when it differs.</summary>
    protected void OnPropertyChanged<T>(string propertyName, ref T field, T value)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;

        field = value;
        OnPropertyChanged(propertyName);
    }

    /// <summary>Raises a property change.</summary>
    protected void Notify(PropertyChangedEventArgs e) => OnPropertyChanged(e);

    /// <summary>Raises the change of <paramref name="propertyName"/>.</summary>
    protected void NotifyPropertyChanged([CallerMemberName] string? propertyName = null) => OnPropertyChanged(propertyName);

    /// <summary>Lets go of what the view model holds.</summary>
    public virtual void Dispose()
    {
    }
}

/// <summary>
/// An observable collection that adds many items with one change notice.
/// </summary>
public class ObservableRangeCollection<T> : ObservableCollection<T>
{
    /// <summary>Adds the items, then raises one reset.</summary>
    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            Items.Add(item);
        }

        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
}
