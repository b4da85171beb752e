using System.Collections;
using System.Collections.Specialized;
using OCTech.Mvvm.Core.Primitives;

namespace OBDFusion.Views;

/// <summary>
/// A custom collection view that can display Grouped items.
/// </summary>
/// <seealso cref="VerticalCollectionView" />
public sealed class GroupedVerticalCollectionView : VerticalCollectionView
{
    /// <summary>
    /// The grouped items source bindable property.
    /// </summary>
    public static readonly BindableProperty GroupedItemsSourceProperty = BindableProperty.Create(nameof(GroupedItemsSource), typeof(IEnumerable), typeof(GroupedVerticalCollectionView), propertyChanged: GroupedItemsSourcePropertyChanged);

    /// <summary>
    /// Initializes a new instance of the <see cref="GroupedVerticalCollectionView"/> class.
    /// </summary>
    public GroupedVerticalCollectionView()
    {
    }

    /// <summary>
    /// Sets the grouped items source.
    /// </summary>
    /// <value>
    /// The grouped items source.
    /// </value>
    public IEnumerable GroupedItemsSource
    {
        set => SetValue(GroupedItemsSourceProperty, value);
    }

    /// <summary>
    /// Groups the items source property changed.
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    /// <exception cref="System.InvalidOperationException">GroupedItemsSource property must be a collection inheriting from IEnumerable or IEnumerable of IEnumerable (collection of collections)</exception>
    private static void GroupedItemsSourcePropertyChanged(BindableObject? bindable, object? oldValue, object? newValue)
    {
        if(bindable is not GroupedVerticalCollectionView myView)
        {
            return;
        }

        // Only IEnumerable<IGroupedItems> or null is accepted. Any other value, including a plain
        // IEnumerable, throws.
        switch(newValue)
        {
            case IEnumerable<IGroupedItems> list:

                // The adapter is told about the change only for a non-null source.
                myView.Adapter.HandleGroupedItemsSourcePropertyChanged(myView, oldValue, newValue);
                myView.HandleGroupedItemsSourcePropertyChanged(list, oldValue);
                break;

            case null:
                // A null source is treated as an empty group list. That clears the items and
                // detaches from the old source.
                myView.HandleGroupedItemsSourcePropertyChanged(Array.Empty<IGroupedItems>(), oldValue);
                break;

            default:
                throw new InvalidOperationException(
                    $"{nameof(GroupedItemsSource)} property must be a collection inheriting from IEnumerable or IEnumerable of IEnumerable (collection of collections)");
        }
    }

    /// <summary>
    /// Handles the grouped items source property changed.
    /// </summary>
    /// <param name="newItemsSource">The new grouped items source.</param>
    /// <param name="oldItemsSource">The old grouped items source.</param>
    private void HandleGroupedItemsSourcePropertyChanged(object newItemsSource, object? oldItemsSource)
    {
        if(newItemsSource is not IEnumerable<IGroupedItems> newValue)
        {
            return;
        }

        // Detach from the old source first, so it no longer rebuilds this view.
        if(oldItemsSource is INotifyCollectionChanged oldCollectionChanged)
        {
            oldCollectionChanged.CollectionChanged -= GroupedItemsSourceOnCollectionChanged;
        }

        // ReSharper disable once SuspiciousTypeConversion.Global
        if(newValue is not INotifyCollectionChanged notifyCollectionChanged)
        {
            // A non-observable source is flattened once, so later changes are not seen. Exceptions
            // are swallowed, which leaves the previous items in place.
            try
            {
                SetItemsSource(newValue.SelectMany(columns => columns).ToList());
            }
            catch(Exception)
            {
                //Ignored.
            }

            return;
        }

        // Unsubscribing before subscribing keeps a single handler when the same collection is set
        // again.
        notifyCollectionChanged.CollectionChanged -=
            GroupedItemsSourceOnCollectionChanged;
        notifyCollectionChanged.CollectionChanged +=
            GroupedItemsSourceOnCollectionChanged;

        try
        {
            SetItemsSource(newValue.SelectMany(grouping => grouping).ToList());
        }
        catch(Exception)
        {
            //Ignored.
        }
    }

    /// <summary>
    /// Called when the grouped items source changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event args.</param>
    private void GroupedItemsSourceOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Any change, whatever its action, rebuilds the whole flattened list.
        SetItemsSource(((IEnumerable<IGroupedItems>)sender!).SelectMany(columns => columns).ToList());
    }

    /// <summary>
    /// Sets the items source.
    /// </summary>
    /// <param name="newValue">The new value.</param>
    private void SetItemsSource(object newValue)
    {
        // Each item goes to the adapter before the list reaches the collection view.
        foreach(var item in (IEnumerable<IGroupableItem>)newValue)
        {
            Adapter.OnGroupedItemsSourcePropertyChanged(this, item);
        }

        // Set to null first so the collection view drops the old items before taking the new list.
        CollectionView.ItemsSource = null;
        CollectionView.ItemsSource = (IEnumerable?)newValue;
    }

    /// <summary>
    /// Class GroupedItemSourceProxy implements the <see cref="IEnumerable{Item}" />
    /// </summary>
    private sealed class GroupedItemSourceProxy : IEnumerable<IGroupableItem>, INotifyCollectionChanged
    {
        /// <summary>
        /// The observable collection used as a proxy to display the data.
        /// </summary>
        private IEnumerable<IGroupedItems>? _proxy;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupedItemSourceProxy"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        internal GroupedItemSourceProxy(IEnumerable<IGroupedItems> source)
        {
            // Presents the groups as one flat sequence, which is rebuilt on every enumeration.
            // When the source is observable, its changes are forwarded.
            _proxy = source;
            if(_proxy is not INotifyCollectionChanged newValue)
            {
                return;
            }

            newValue.CollectionChanged -= OnCollectionChanged;
            newValue.CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// Called when the collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void OnCollectionChanged(object? sender,
            NotifyCollectionChangedEventArgs e)
        {
            // The event arguments are forwarded unchanged, so their indices refer to groups, not
            // to flattened items. Only the sender becomes this proxy.
            CollectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Fires when the collection changes.
        /// </summary>
        public event NotifyCollectionChangedEventHandler? CollectionChanged;

        /// <summary>
        /// Returns an enumerator over the flattened grouped items.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<IGroupableItem> GetEnumerator()
            => (_proxy ?? Enumerable.Empty<IGroupedItems>()).SelectMany(grouping => grouping).GetEnumerator();

        /// <summary>
        /// Returns an enumerator over the flattened grouped items.
        /// </summary>
        /// <returns>The enumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Tear down pendent.
        /// </summary>
        internal void TearDown()
        {
            // Detaching and dropping the source means enumeration yields nothing afterwards.
            if(_proxy is INotifyCollectionChanged thisNotifyCollectionChanged)
            {
                thisNotifyCollectionChanged.CollectionChanged -=
                    OnCollectionChanged;
            }

            _proxy = null;
        }
    }
}
