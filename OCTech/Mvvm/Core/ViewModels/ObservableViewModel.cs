/*
 * Base view-model helpers over the CommunityToolkit ObservableObject, plus a collection that can
 * add many items with one change notification. ObservableViewModel offers several ways to raise
 * PropertyChanged, including a refresh of all properties. ObservableRangeCollection skips per-item
 * events and announces a single reset afterwards.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.Core.ViewModels;

public interface IObservableViewModel : INotifyPropertyChanged
{
    void Refresh();
}

public abstract class ObservableViewModel : ObservableObject, IObservableViewModel, IDisposable
{
    public void Refresh()
    {
        // An empty property name tells bindings that every property may have changed.
        OnPropertyChanged(string.Empty);
        OnPropertyChanged(nameof(Refresh));
    }

    /// <summary>
    /// Works like SetField but reports nothing back: it assigns and notifies only when the new
    /// value differs under the type's default equality.
    /// </summary>
    protected void OnPropertyChanged<T>(string propertyName, ref T field, T value)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return;

        field = value;
        OnPropertyChanged(propertyName);
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null) => SetProperty(ref field, value, propertyName);

    protected void Notify(PropertyChangedEventArgs e) => OnPropertyChanged(e);

    protected void NotifyPropertyChanged([CallerMemberName] string? propertyName = null) => OnPropertyChanged(propertyName);

    public virtual void Dispose()
    {
    }
}

public class ObservableRangeCollection<T> : ObservableCollection<T>
{
    public void AddRange(IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            // Adding to the inner Items list skips per-item CollectionChanged events. The three
            // notifications below then announce the whole change once, and they fire even when
            // items is empty.
            Items.Add(item);
        }

        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }
}
