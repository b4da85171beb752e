using System.Collections;
using System.Collections.Specialized;
using Microsoft.Maui.Controls.Internals;
using OCTech.Utilities.Helpers;

namespace OBDFusion.Views;

/// <summary>
/// A content view used on the carousel.
/// </summary>
/// <seealso cref="ContentView" />
public sealed class CarouselContentView : ContentView
{
    /// <summary>
    /// The empty view bindable property
    /// </summary>
    public static readonly BindableProperty EmptyViewProperty = BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(CarouselContentView), propertyChanged: OnEmptyViewChanged);

    /// <summary>
    /// The is initializing bindable property
    /// </summary>
    public static readonly BindableProperty IsInitializingProperty = BindableProperty.Create(nameof(IsInitializing), typeof(bool), typeof(CarouselContentView), false);

    /// <summary>
    /// The items source bindable property
    /// </summary>
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselContentView), propertyChanged: OnItemsSourceChanged);

    /// <summary>
    /// The position bindable property
    /// </summary>
    public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselContentView), 0, propertyChanged: PositionPropertyChanged);

    /// <summary>
    /// The is swipe enabled bindable property
    /// </summary>
    public static readonly BindableProperty IsSwipeEnabledProperty = BindableProperty.Create(nameof(IsSwipeEnabled), typeof(bool), typeof(CarouselContentView), false);

    /// <summary>
    /// The empty view property
    /// </summary>
    public object EmptyView
    {
        set => SetValue(EmptyViewProperty, value);
    }

    /// <summary>
    /// Sets a value indicating whether this instance is initializing.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is initializing; otherwise, <c>false</c>.
    /// </value>
    public bool IsInitializing
    {
        set => SetValue(IsInitializingProperty, value);
    }

    /// <summary>
    /// The items source property
    /// </summary>
    public IEnumerable ItemsSource
    {
        set => SetValue(ItemsSourceProperty, value);
    }

    /// <summary>
    /// The position property
    /// </summary>
    public int Position
    {
        set => SetValue(PositionProperty, value);
    }

    /// <summary>
    /// Sets a value indicating whether swiping is enabled.
    /// </summary>
    /// <value>
    /// <c>true</c> if swiping is enabled; otherwise, <c>false</c>.
    /// </value>
    public bool IsSwipeEnabled
    {
        set => SetValue(IsSwipeEnabledProperty, value);
    }

    /// <summary>
    /// Sets the indicator view.
    /// </summary>
    /// <value>
    /// The indicator view.
    /// </value>
    [System.ComponentModel.TypeConverter(typeof(ReferenceTypeConverter))]
    public IndicatorView IndicatorView
    {
        set => LinkToIndicatorView(value);
    }

    private IndicatorView? _indicatorView;

    /// <summary>
    /// The current position
    /// </summary>
    private int _position;

    /// <summary>
    /// Links to indicator view.
    /// </summary>
    /// <param name="indicatorView">The indicator view.</param>
    private void LinkToIndicatorView(IndicatorView indicatorView)
    {
        _indicatorView = indicatorView;

        // The indicator gets the current position once, when it is linked.
        _indicatorView.Position = _position;
    }

    /// <summary>
    /// Fires when position changes
    /// </summary>
    public event EventHandler? PositionChanged;
    /// <summary>
    /// Logs the error.
    /// </summary>
    /// <param name="exception">The exception.</param>
    private static void LogError(Exception exception)
    {

    }
    /// <summary>
    /// Items view being displayed
    /// </summary>
    private View? _itemsView;
    /// <summary>
    /// Scroll view for displaying items sorted by horizontally
    /// </summary>
    private ScrollView? _scrollView;

    /// <summary>
    /// The stack layout used to display items
    /// </summary>
    private readonly StackLayout _stackLayout = new()
    {
        Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill,
        Spacing = 0
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="CarouselContentView"/> class.
    /// </summary>
    public CarouselContentView()
    {
        // Children sit side by side with zero spacing, so child i starts at i times the scroll
        // view's width. ScrollToPosition depends on each child being exactly one viewport wide.
        _scrollView = new ScrollView
        {
            BindingContext = this,
            Orientation = ScrollOrientation.Horizontal, VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill
        };
        _scrollView.Content = _stackLayout;
        _scrollView.Padding = new Thickness(0);
        Content = _scrollView;
        _scrollView.SizeChanged += OnSizeChanged;
    }

    /// <summary>
    /// Called when [empty view changed].
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    private static void OnEmptyViewChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        var thisItem = (CarouselContentView)bindable;

        // Only a View is shown as the empty view. Any other value, including null, leaves the
        // current children in place.
        if(newValue is not View _)
        {
            return;
        }

        thisItem.AddEmptyView();
    }

    /// <summary>
    /// Called when [items source changed].
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    private static void OnItemsSourceChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        var thisItem = (CarouselContentView)bindable;

        // Detach from the old collection before attaching to the new one, so a replaced source no
        // longer drives this view.
        if(oldValue is INotifyCollectionChanged oldCollectionChanged)
        {
            oldCollectionChanged.CollectionChanged -= thisItem.OnNotifyCollectionChangedOnCollectionChanged;
        }

        // A null or non-enumerable source stops here, after unsubscribing, and the existing
        // children stay.
        if(newValue is not IEnumerable newCollection)
        {
            return;
        }

        if(newValue is INotifyCollectionChanged notifyCollectionChanged)
        {
            notifyCollectionChanged.CollectionChanged += thisItem.OnNotifyCollectionChangedOnCollectionChanged;
        }

        // Take a snapshot so the source is enumerated only once.
        var newItemsSource = newCollection.Cast<object>().ToList();

        // Children are cleared before the empty check, so an empty source leaves the view blank
        // and does not restore the empty view.
        thisItem.RemoveAllViews();

        if(!newItemsSource.Any())
        {
            return;
        }

        foreach(var item in newItemsSource)
        {
            // Items that are not views are skipped. Child indices then differ from source indices
            // when a source mixes types.
            if(item is not View view)
            {
                continue;
            }

            thisItem.LayoutChild(view);
        }

        var currentPosition = thisItem._position;

        thisItem.ScrollToPosition(thisItem._position);

        if(currentPosition != thisItem._position)
        {
            thisItem.PositionChanged?.Invoke(thisItem, new EventArgs());
        }
    }

    /// <summary>
    /// Positions the property changed.
    /// </summary>
    /// <param name="bindable">The bindable.</param>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    private static void PositionPropertyChanged(BindableObject bindable, object? oldValue, object? newValue)
    {
        var thisItem = (CarouselContentView)bindable;

        // Position is int-typed with a default of 0, so newValue is never null here.
        thisItem.ChangePositionInternal((int)newValue!);
    }

    /// <summary>
    /// Removes all views.
    /// </summary>
    private void RemoveAllViews()
    {
        // Clears only while the content is still the stack layout and it has at least one child.
        if(_scrollView?.Content is not StackLayout { Children.Count: > 0 } stackLayout)
        {
            return;
        }

        stackLayout.Children.Clear();
    }

    /// <summary>
    /// Adds the empty view.
    /// </summary>
    private void AddEmptyView()
    {
        RemoveAllViews();

        // Recording the empty view in _itemsView is what lets LayoutChildren run later.
        _itemsView = (View)GetValue(EmptyViewProperty);

        LayoutChild(_itemsView);
    }

    /// <summary>
    /// Layouts children determines heights.
    /// </summary>
    private void LayoutChildren()
    {
        // Nothing is relaid until an empty view has been set at least once.
        if(_itemsView is null)
        {
            return;
        }

        foreach(var child in _stackLayout.Children)
        {
            LayoutChild((View)child);
        }

        var currentPosition = _position;

        ScrollToPosition(_position);

        if(currentPosition != _position)
        {
            PositionChanged?.Invoke(this, new EventArgs());
        }
    }

    /// <summary>
    /// Layouts child.
    /// </summary>
    /// <param name="child">The child.</param>
    private void LayoutChild(VisualElement child, int index = int.MaxValue)
    {
        // Elements that are not views are ignored.
        if(child is not View newView)
        {
            return;
        }

        // Index defaults to int.MaxValue and is clamped to the child count, so the default
        // appends. For example, index 7 with 3 children inserts at 3.
        _stackLayout.Children.Insert(Math.Min(index, _stackLayout.Children.Count), child);

        // Children are not clipped to their bounds. The measure is invalidated so the new child is
        // measured again after insertion.
        newView.IsClippedToBounds = false;
        newView.InvalidateMeasureNonVirtual(InvalidationTrigger.MeasureChanged);
    }

    /// <summary>
    /// Runs later on the dispatcher and is not awaited. The offset is index times the viewport
    /// width, capped at content width minus viewport width. For example, width 400, content 1200
    /// and index 5 give 2000, which is capped to 800, the last page.
    /// </summary>
    private void ScrollToPosition(int childIndex, bool animated = true)
        => Dispatcher.DispatchAsync(async () =>
                {
                    var measuredWidth = _scrollView?.Width;

                    // The multiply binds tighter than ??, so a missing scroll view gives an offset
                    // of 0.
                    var shiftX = childIndex * measuredWidth ?? 0.0;
                    var maxScrollX = _scrollView?.ContentSize.Width - measuredWidth ?? 0.0;

                    shiftX = Math.Min(shiftX, maxScrollX);

                    await _scrollView?.ScrollToAsync(shiftX, 0.0, animated)!;
                });

    /// <summary>
    /// Scrolls to the current offset without animation, on the dispatcher, so the offset is applied
    /// again after a size change.
    /// </summary>
    private void InvalidateScrollViewMeasure()
        => Dispatcher.DispatchAsync(async () =>
                {
                    await _scrollView?.ScrollToAsync(_scrollView.ScrollX, _scrollView.ScrollY, false)!;
                });

    /// <summary>
    /// Clamps the position to the range 0 to Count-1. For example, -2 becomes 0, and 9 with 4
    /// children becomes 3. With no children, the value is stored unclamped and nothing scrolls, so
    /// a position set before items arrive is kept.
    /// </summary>
    private void ChangePositionInternal(int position)
    {
        var currentPosition = _position;

        if(int.IsNegative(position))
        {
            position = 0;
        }

        _position = position;

        if(_stackLayout.Children.Count > 0 && position >= _stackLayout.Children.Count)
        {
            _position = _stackLayout.Children.Count - 1;
        }

        if(_stackLayout.Children.Count <= 0)
        {
            return;
        }

        ScrollToPosition(_position, false);

        // PositionChanged fires only when the clamped value differs from the stored one.
        if(currentPosition != _position)
        {
            PositionChanged?.Invoke(this, new EventArgs());
        }
    }

    /// <summary>
    /// Collections on changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The e.</param>
    private void OnNotifyCollectionChangedOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Only senders enumerable as IEnumerable<object> are handled. Index lookups use a snapshot
        // taken after the change.
        if(sender is not IEnumerable<object> newItemsSource)
        {
            return;
        }

        var enumerable = newItemsSource.ToList();

        switch(e.Action)
        {
            case NotifyCollectionChangedAction.Add:

                if(e.NewItems is null)
                {
                    return;
                }

                foreach(var item in e.NewItems)
                {
                    // The index comes from the source after the change, and LayoutChild clamps it
                    // to the child count. The carousel then moves to each added item.
                    var index = enumerable.IndexOf(item);

                    if(item is not View view)
                    {
                        continue;
                    }

                    LayoutChild(view, index);
                    ChangePositionInternal(index);
                }

                break;
            case NotifyCollectionChangedAction.Move:

                if(e.NewItems is null)
                {
                    return;
                }

                foreach(var item in e.NewItems)
                {
                    if(item is not View view)
                    {
                        continue;
                    }

                    // A move removes the view and reinserts it at its new source index, then moves
                    // the position to it.
                    var childIndex = _stackLayout.Children.IndexOf(view);

                    _stackLayout.Children.RemoveAt(childIndex);

                    var newIndex = enumerable.IndexOf(item);

                    _stackLayout.Children.Insert(newIndex, view);

                    ChangePositionInternal(newIndex);
                }

                break;
            case NotifyCollectionChangedAction.Remove:
                if(e.OldItems is null)
                {
                    return;
                }

                foreach(var item in e.OldItems)
                {
                    if(item is not View view)
                    {
                        continue;
                    }

                    var childIndex = _stackLayout.Children.IndexOf(view);

                    _stackLayout.Children.RemoveAt(childIndex);

                    // The position changes only when the removed child was at or before it and it
                    // now points past the last child. For example, with 3 children at position 2,
                    // removing child 2 leaves 2 children, and the position becomes 1.
                    if(_position < childIndex)
                    {
                        continue;
                    }

                    if(_position <= _stackLayout.Children.Count - 1)
                    {
                        continue;
                    }

                    ChangePositionInternal(_position - 1);
                }

                break;
            case NotifyCollectionChangedAction.Replace:
                if(e.NewItems is null)
                {
                    return;
                }

                // New and old items are paired by index. Pairs where either side is not a view are
                // skipped.
                for(var index = 0; index < e.NewItems.Count; index++)
                {
                    if(e.NewItems[index] is not View view)
                    {
                        continue;
                    }

                    if(e.OldItems is null)
                    {
                        continue;
                    }

                    if(e.OldItems[index] is not View oldView)
                    {
                        continue;
                    }

                    var childIndex = _stackLayout.Children.IndexOf(oldView);

                    _stackLayout.Children[childIndex] = view;
                }

                break;
            case NotifyCollectionChangedAction.Reset:
                // Reset rebuilds all children from the snapshot and keeps the stored position.
                RemoveAllViews();
                enumerable.OfType<View>().ToList().ForEach(view => LayoutChild(view));

                break;
        }
    }

    /// <summary>
    /// Called when [size changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void OnSizeChanged(object? sender, EventArgs e)
    {
        // Skipped on tablets and at positions 0 and 1. Otherwise the current offset is applied
        // again after a resize.
        if(RenderScaleHelper.IsTablet)
        {
            return;
        }

        if(_position is 0 or 1)
        {
            return;
        }

        InvalidateScrollViewMeasure();
    }

    /// <summary>
    /// Called when [scroll ended].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void ScrollViewOnScrollingEnded(object? sender, EventArgs e)
    {
        if(RenderScaleHelper.IsTablet)
        {
            return;
        }

        if(_position is 0 or 1)
        {
            return;
        }

        InvalidateScrollViewMeasure();
    }
}
