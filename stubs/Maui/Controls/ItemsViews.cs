// Stand-in for Microsoft.Maui.Controls item views and templates: each item is realised from its template as a child element.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;

namespace Microsoft.Maui.Controls;

public class ElementTemplate
{
    readonly Func<object>? loadTemplate;

    public ElementTemplate()
    {
    }

    protected ElementTemplate(Func<object> loadTemplate) => this.loadTemplate = loadTemplate;

    internal Func<object>? LoadTemplateFunc { get; set; }

    public object CreateContent() => (LoadTemplateFunc ?? loadTemplate)?.Invoke() ?? throw new InvalidOperationException("The template has no content.");
}

public class DataTemplate : ElementTemplate
{
    public DataTemplate()
    {
    }

    public DataTemplate(Func<object> loadTemplate) : base(loadTemplate)
    {
    }

    public DataTemplate(Type type) : base(() => Activator.CreateInstance(type)!)
    {
    }

    public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();

    public void SetValue(BindableProperty property, object value) => Values[property] = value;

    public void SetBinding(BindableProperty property, BindingBase binding) => Values[property] = binding;

    internal object CreateFor(object? item, BindableObject container)
    {
        var template = this is DataTemplateSelector selector ? selector.SelectTemplate(item, container) : this;
        var content = template.CreateContent();
        if (content is BindableObject bindable)
        {
            foreach (var (property, value) in template.Values)
            {
                if (value is BindingBase binding)
                {
                    bindable.SetBinding(property, binding);
                }
                else
                {
                    bindable.SetValue(property, value);
                }
            }

            bindable.BindingContext = item;
        }

        return content;
    }
}

public abstract class DataTemplateSelector : DataTemplate
{
    public DataTemplate SelectTemplate(object? item, BindableObject? container)
    {
        var template = OnSelectTemplate(item!, container!);
        return template is DataTemplateSelector selector ? selector.SelectTemplate(item, container) : template;
    }

    protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
}

/// <summary>
/// The previousSelection argument is dropped in this stub, which exposes only CurrentSelection,
/// unlike MAUI, whose SelectionChangedEventArgs also offers PreviousSelection.
/// </summary>
public sealed class SelectionChangedEventArgs(IReadOnlyList<object> previousSelection, IReadOnlyList<object> currentSelection) : EventArgs
{
    public IReadOnlyList<object> CurrentSelection { get; } = currentSelection;
}

public enum SelectionMode { None, Single, Multiple }

public enum ItemSizingStrategy { MeasureAllItems, MeasureFirstItem }

public enum ItemsUpdatingScrollMode { KeepItemsInView, KeepScrollOffset, KeepLastItemInView }

public class ItemsLayout : BindableObject
{
    public double ItemSpacing { get; set; }
}

public class LinearItemsLayout : ItemsLayout
{
    public LinearItemsLayout(ItemsLayoutOrientation orientation) => Orientation = orientation;

    public ItemsLayoutOrientation Orientation { get; }
    public SnapPointsType SnapPointsType { get; set; }
    public SnapPointsAlignment SnapPointsAlignment { get; set; }
    public static LinearItemsLayout Vertical => new(ItemsLayoutOrientation.Vertical);
    public static LinearItemsLayout Horizontal => new(ItemsLayoutOrientation.Horizontal);
}

public enum ItemsLayoutOrientation { Vertical, Horizontal }

public enum SnapPointsType { None, Mandatory, MandatorySingle }

public enum SnapPointsAlignment { Start, Center, End }

public sealed class ScrollToRequestEventArgs : EventArgs
{
    public int Index { get; init; }
    public object? Item { get; init; }
}

/// <summary>
/// This stub has an empty body, unlike MAUI, whose scrolled arguments carry the scroll offsets,
/// deltas and visible item indexes.
/// </summary>
public sealed class ItemsViewScrolledEventArgs : EventArgs
{
}

public abstract class ItemsView : View
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView),
        propertyChanged: (b, o, n) => ((ItemsView)b).OnItemsSourceChanged((IEnumerable?)o, (IEnumerable?)n));
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView),
        propertyChanged: (b, _, _) => ((ItemsView)b).Realize(true));
    public static readonly BindableProperty EmptyViewProperty = BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(ItemsView),
        propertyChanged: (b, _, _) => ((ItemsView)b).Realize());

    readonly List<(object? Item, Element View)> realized = new();
    INotifyCollectionChanged? observed;

    public event EventHandler<ItemsViewScrolledEventArgs>? Scrolled;
    public event EventHandler<ScrollToRequestEventArgs>? ScrollToRequested;

    public IEnumerable? ItemsSource { get => (IEnumerable?)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public DataTemplate? ItemTemplate { get => (DataTemplate?)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
    public object? EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
    public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }
    public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
    public ItemsUpdatingScrollMode ItemsUpdatingScrollMode { get; set; }

    public IReadOnlyList<(object? Item, Element View)> RealizedItems => realized;

    /// <summary>
    /// In this stub only the index reaches ScrollToRequested, and groupIndex, position and animate
    /// are ignored, whereas MAUI carries them in the scroll request.
    /// </summary>
    public void ScrollTo(int index, int groupIndex = -1, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) =>
        ScrollToRequested?.Invoke(this, new ScrollToRequestEventArgs { Index = index });

    /// <summary>
    /// Only the item reaches ScrollToRequested in this stub, and group, position and animate are
    /// ignored, unlike MAUI, which passes them with the request.
    /// </summary>
    public void ScrollTo(object item, object? group = null, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = true) =>
        ScrollToRequested?.Invoke(this, new ScrollToRequestEventArgs { Item = item });

    void OnItemsSourceChanged(IEnumerable? old, IEnumerable? value)
    {
        if (observed != null)
        {
            observed.CollectionChanged -= OnCollectionChanged;
        }

        observed = value as INotifyCollectionChanged;
        if (observed != null)
        {
            observed.CollectionChanged += OnCollectionChanged;
        }

        Realize();
    }

    void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (Dispatcher.IsDispatchRequired)
        {
            Dispatcher.Dispatch(() => Realize());
        }
        else
        {
            Realize();
        }
    }

    protected virtual IEnumerable<(object? Item, DataTemplate? Template)> ItemsToShow()
    {
        foreach (var item in ItemsSource?.Cast<object?>() ?? [])
        {
            yield return (item, ItemTemplate);
        }
    }

    protected internal void Realize(bool fresh = false)
    {
        var previous = fresh ? [] : realized.ToList();
        foreach (var (_, view) in realized)
        {
            RemoveLogicalChild(view);
        }

        realized.Clear();
        foreach (var (item, template) in ItemsToShow().ToList())
        {
            var reused = previous.FindIndex(p => ReferenceEquals(p.Item, item) && p.Item != null);
            Element view;
            if (reused >= 0)
            {
                view = previous[reused].View;
                previous.RemoveAt(reused);
            }
            else
            {
                view = CreateItemView(item, template);
            }

            realized.Add((item, view));
            AddLogicalChild(view);
        }

        if (realized.Count == 0 && EmptyView != null)
        {
            var empty = EmptyView as Element ?? new Label { Text = EmptyView.ToString() };
            realized.Add((null, empty));
            AddLogicalChild(empty);
        }

        OnRealized();
    }

    protected virtual void OnRealized()
    {
    }

    protected virtual Element CreateItemView(object? item, DataTemplate? template)
    {
        if (template == null)
        {
            return item as View ?? new Label { Text = item?.ToString(), BindingContext = item };
        }

        var content = template.CreateFor(item, this);
        return content switch
        {
            ViewCell cell => cell.View ?? new Label(),
            Cell cell => cell,
            Element element => element,
            _ => new Label { Text = content?.ToString() },
        };
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        foreach (var (item, view) in realized)
        {
            if (item != null)
            {
                view.BindingContext = item;
            }
        }
    }

    protected internal override IEnumerable<Element> VisibleChildren => realized.Select(r => r.View);

    public virtual void SendItemTapped(object? item)
    {
    }
}

public class StructuredItemsView : ItemsView
{
    public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(StructuredItemsView));
    public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(StructuredItemsView));
    public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(nameof(ItemsLayout), typeof(ItemsLayout), typeof(StructuredItemsView), null,
        defaultValueCreator: _ => LinearItemsLayout.Vertical);

    public object? Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
    public object? Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
    public ItemsLayout ItemsLayout { get => (ItemsLayout)GetValue(ItemsLayoutProperty)!; set => SetValue(ItemsLayoutProperty, value); }
    public ItemSizingStrategy ItemSizingStrategy { get; set; }

    protected internal override IEnumerable<Element> VisibleChildren =>
        new[] { Header as Element }.Concat(base.VisibleChildren).Concat([Footer as Element]).Where(e => e != null)!;

    protected override void OnPropertyChanged(string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName is nameof(Header) or nameof(Footer) && GetValue(propertyName == nameof(Header) ? HeaderProperty : FooterProperty) is Element element && element.Parent != this)
        {
            AddLogicalChild(element);
        }
    }
}

public class SelectableItemsView : StructuredItemsView
{
    public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SelectableItemsView), SelectionMode.None);
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectableItemsView), null, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((SelectableItemsView)b).OnSelectionChanged(o, n));
    public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(IList<object>), typeof(SelectableItemsView), null, BindingMode.OneWay,
        defaultValueCreator: _ => new List<object>());
    public static readonly BindableProperty SelectionChangedCommandProperty = BindableProperty.Create(nameof(SelectionChangedCommand), typeof(ICommand), typeof(SelectableItemsView));
    public static readonly BindableProperty SelectionChangedCommandParameterProperty = BindableProperty.Create(nameof(SelectionChangedCommandParameter), typeof(object), typeof(SelectableItemsView));

    public event EventHandler<SelectionChangedEventArgs>? SelectionChanged;

    public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty)!; set => SetValue(SelectionModeProperty, value); }
    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public IList<object> SelectedItems { get => (IList<object>)GetValue(SelectedItemsProperty)!; set => SetValue(SelectedItemsProperty, value); }
    public ICommand? SelectionChangedCommand { get => (ICommand?)GetValue(SelectionChangedCommandProperty); set => SetValue(SelectionChangedCommandProperty, value); }
    public object? SelectionChangedCommandParameter { get => GetValue(SelectionChangedCommandParameterProperty); set => SetValue(SelectionChangedCommandParameterProperty, value); }

    void OnSelectionChanged(object? old, object? value)
    {
        SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(old == null ? [] : [old], value == null ? [] : [value]));
        if (SelectionChangedCommand?.CanExecute(SelectionChangedCommandParameter) ?? false)
        {
            SelectionChangedCommand.Execute(SelectionChangedCommandParameter);
        }
    }

    public override void SendItemTapped(object? item)
    {
        switch (SelectionMode)
        {
            case SelectionMode.Single:
                SelectedItem = item;
                break;
            case SelectionMode.Multiple when item != null:
                var previous = SelectedItems.ToList();
                if (!SelectedItems.Remove(item))
                {
                    SelectedItems.Add(item);
                }

                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(previous, SelectedItems.ToList()));
                SelectionChangedCommand?.Execute(SelectionChangedCommandParameter);
                break;
        }
    }
}

public class GroupableItemsView : SelectableItemsView
{
    public static readonly BindableProperty IsGroupedProperty = BindableProperty.Create(nameof(IsGrouped), typeof(bool), typeof(GroupableItemsView), false,
        propertyChanged: (b, _, _) => ((ItemsView)b).Realize());

    public bool IsGrouped { get => (bool)GetValue(IsGroupedProperty)!; set => SetValue(IsGroupedProperty, value); }
    public DataTemplate? GroupHeaderTemplate { get; set; }

    protected override IEnumerable<(object? Item, DataTemplate? Template)> ItemsToShow()
    {
        if (!IsGrouped)
        {
            foreach (var entry in base.ItemsToShow())
            {
                yield return entry;
            }

            yield break;
        }

        foreach (var group in ItemsSource?.Cast<object?>() ?? [])
        {
            yield return (group, GroupHeaderTemplate);
            foreach (var item in (group as IEnumerable)?.Cast<object?>() ?? [])
            {
                yield return (item, ItemTemplate);
            }
        }
    }
}

public class CollectionView : GroupableItemsView
{
    public bool CanReorderItems { get; set; }
}

public class CarouselView : ItemsView
{
    public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((CarouselView)b).OnPositionChanged((int)o, (int)n));
    public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create(nameof(CurrentItem), typeof(object), typeof(CarouselView), null, BindingMode.TwoWay);

    public event EventHandler<PositionChangedEventArgs>? PositionChanged;
    public event EventHandler<CurrentItemChangedEventArgs>? CurrentItemChanged;

    public int Position { get => (int)GetValue(PositionProperty)!; set => SetValue(PositionProperty, value); }
    public object? CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
    public IndicatorView? IndicatorView { get; set; }
    public bool Loop { get; set; }
    public bool IsSwipeEnabled { get; set; } = true;
    public LinearItemsLayout ItemsLayout { get; set; } = LinearItemsLayout.Horizontal;

    public CarouselView() => ScrollToRequested += (_, e) =>
    {
        var index = e.Item != null ? RealizedItems.ToList().FindIndex(r => Equals(r.Item, e.Item)) : e.Index;
        if (index >= 0 && index < RealizedItems.Count)
        {
            Position = index;
        }
    };

    void OnPositionChanged(int old, int value)
    {
        var item = RealizedItems.ElementAtOrDefault(value).Item;
        var previous = CurrentItem;
        CurrentItem = item;
        if (IndicatorView != null)
        {
            IndicatorView.Position = value;
        }

        PositionChanged?.Invoke(this, new PositionChangedEventArgs(old, value));
        CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(previous, item));
    }

    protected internal override IEnumerable<Element> VisibleChildren => RealizedItems.Skip(Position).Take(1).Select(r => r.View);
}

/// <summary>
/// The previousPosition argument is dropped in this stub, unlike MAUI, whose
/// PositionChangedEventArgs also exposes PreviousPosition.
/// </summary>
public sealed class PositionChangedEventArgs(int previousPosition, int currentPosition) : EventArgs
{
    public int CurrentPosition { get; } = currentPosition;
}

/// <summary>
/// The previousItem argument is dropped in this stub, unlike MAUI, whose
/// CurrentItemChangedEventArgs also exposes PreviousItem.
/// </summary>
public sealed class CurrentItemChangedEventArgs(object? previousItem, object? currentItem) : EventArgs
{
    public object? CurrentItem { get; } = currentItem;
}

public class IndicatorView : View
{
    public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(IndicatorView), 0, BindingMode.TwoWay);

    public int Position { get => (int)GetValue(PositionProperty)!; set => SetValue(PositionProperty, value); }
    public int Count { get; set; } = 0;
    public IEnumerable? ItemsSource { get; set; }
}

public abstract class Cell : Element
{
    public event EventHandler? Tapped;
    public double Height { get; set; } = -1;
    public bool IsEnabled { get; set; } = true;

    protected internal virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
}

[ContentProperty(nameof(View))]
public class ViewCell : Cell
{
    View? view;

    public View? View
    {
        get => view;
        set
        {
            if (view != null)
            {
                RemoveLogicalChild(view);
            }

            view = value;
            if (value != null)
            {
                AddLogicalChild(value);
            }
        }
    }
}

/// <summary>
/// The itemIndex argument is dropped in this stub, unlike MAUI, whose ItemTappedEventArgs also
/// exposes ItemIndex.
/// </summary>
public sealed class ItemTappedEventArgs(object? group, object? item, int itemIndex) : EventArgs
{
    public object? Group { get; } = group;
    public object? Item { get; } = item;
}

public sealed class SelectedItemChangedEventArgs(object? selectedItem, int selectedItemIndex) : EventArgs
{
    public object? SelectedItem { get; } = selectedItem;
    public int SelectedItemIndex { get; } = selectedItemIndex;
}

public enum ListViewSelectionMode { None, Single }

public enum SeparatorVisibility { Default, None }

public enum ListViewCachingStrategy { RetainElement, RecycleElement, RecycleElementAndDataTemplate }

public class ListView : ItemsView
{
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource,
        propertyChanged: (b, _, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, -1)));
    public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);

    public ListView()
    {
    }

    /// <summary>
    /// The caching strategy is ignored in this stub, unlike MAUI, which keeps it as the list's
    /// CachingStrategy.
    /// </summary>
    public ListView(ListViewCachingStrategy strategy)
    {
    }

    public event EventHandler<ItemTappedEventArgs>? ItemTapped;
    public event EventHandler<SelectedItemChangedEventArgs>? ItemSelected;
    public event EventHandler? Refreshing;

    public object? SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
    public bool IsGroupingEnabled { get; set; } = false;
    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty)!; set => SetValue(IsRefreshingProperty, value); }
    public ListViewSelectionMode SelectionMode { get; set; } = ListViewSelectionMode.Single;
    public SeparatorVisibility SeparatorVisibility { get; set; }
    public object? Header { get; set; }
    public object? Footer { get; set; }
    public DataTemplate? GroupHeaderTemplate { get; set; }

    protected override IEnumerable<(object? Item, DataTemplate? Template)> ItemsToShow()
    {
        if (!IsGroupingEnabled)
        {
            foreach (var item in ItemsSource?.Cast<object?>() ?? [])
            {
                yield return (item, ItemTemplate);
            }

            yield break;
        }

        foreach (var group in ItemsSource?.Cast<object?>() ?? [])
        {
            yield return (group, GroupHeaderTemplate);
            foreach (var item in (group as IEnumerable)?.Cast<object?>() ?? [])
            {
                yield return (item, ItemTemplate);
            }
        }
    }

    public override void SendItemTapped(object? item)
    {
        if (SelectionMode == ListViewSelectionMode.Single)
        {
            SelectedItem = item;
        }

        var index = RealizedItems.Select(r => r.Item).ToList().IndexOf(item);
        ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        (RealizedItems.ElementAtOrDefault(index).View as Cell)?.OnTapped();
    }

    /// <summary>
    /// This overload does nothing in this stub, unlike MAUI, which scrolls the list to bring the
    /// item to the given position.
    /// </summary>
    public void ScrollTo(object item, ScrollToPosition position, bool animated)
    {
    }
}

public static class BindableLayout
{
    public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(BindableLayout), null,
        propertyChanged: (b, o, n) => Subscribe((Layout)b, (IEnumerable?)o, (IEnumerable?)n));
    public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(BindableLayout), null,
        propertyChanged: (b, _, _) => Fill((Layout)b));
    public static readonly BindableProperty ItemTemplateSelectorProperty = BindableProperty.CreateAttached("ItemTemplateSelector", typeof(DataTemplateSelector), typeof(BindableLayout), null,
        propertyChanged: (b, _, _) => Fill((Layout)b));
    public static readonly BindableProperty EmptyViewProperty = BindableProperty.CreateAttached("EmptyView", typeof(object), typeof(BindableLayout), null);

    static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Layout, NotifyCollectionChangedEventHandler> handlers = new();

    public static void SetItemsSource(BindableObject b, IEnumerable? value) => b.SetValue(ItemsSourceProperty, value);

    public static IEnumerable? GetItemsSource(BindableObject b) => (IEnumerable?)b.GetValue(ItemsSourceProperty);

    public static DataTemplate? GetItemTemplate(BindableObject b) => (DataTemplate?)b.GetValue(ItemTemplateProperty);

    static void Subscribe(Layout layout, IEnumerable? old, IEnumerable? value)
    {
        if (old is INotifyCollectionChanged oldNotifier && handlers.TryGetValue(layout, out var handler))
        {
            oldNotifier.CollectionChanged -= handler;
        }

        if (value is INotifyCollectionChanged notifier)
        {
            NotifyCollectionChangedEventHandler refill = (_, _) => layout.Dispatcher.Dispatch(() => Fill(layout));
            handlers.AddOrUpdate(layout, refill);
            notifier.CollectionChanged += refill;
        }

        Fill(layout);
    }

    static void Fill(Layout layout)
    {
        layout.Clear();
        var template = (DataTemplate?)layout.GetValue(ItemTemplateSelectorProperty) ?? GetItemTemplate(layout);
        foreach (var item in GetItemsSource(layout)?.Cast<object?>() ?? [])
        {
            var view = template?.CreateFor(item, layout) as IView ?? new Label { Text = item?.ToString() };
            layout.Add(view);
        }
    }
}
