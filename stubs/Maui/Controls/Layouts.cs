// Stand-in for Microsoft.Maui.Controls layouts and content holders: children live in the element tree; nothing is measured or drawn.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

[ContentProperty(nameof(Children))]
public abstract class Layout : View, IList<IView>, IPaddingElement
{
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), Thickness.Zero);

    readonly ObservableCollection<IView> children = new();

    protected Layout()
    {
        children.CollectionChanged += OnChildrenChanged;
    }

    public IList<IView> Children => this;
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }
    public bool IsClippedToBounds { get; set; } = false;
    public int Count => children.Count;
    public bool IsReadOnly => false;

    public IView this[int index]
    {
        get => children[index];
        set => children[index] = value;
    }

    void OnChildrenChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            ClearLogicalChildren();
            return;
        }

        foreach (var item in e.OldItems?.OfType<Element>() ?? [])
        {
            RemoveLogicalChild(item);
        }

        var index = e.NewStartingIndex;
        foreach (var item in e.NewItems?.OfType<Element>() ?? [])
        {
            InsertLogicalChild(index < 0 ? LogicalChildren.Count : index++, item);
        }
    }

    public void Add(IView child) => children.Add(child);

    public void Clear()
    {
        foreach (var child in children.OfType<Element>().ToArray())
        {
            RemoveLogicalChild(child);
        }

        children.Clear();
    }

    public bool Contains(IView item) => children.Contains(item);

    public void CopyTo(IView[] array, int arrayIndex) => children.CopyTo(array, arrayIndex);

    public int IndexOf(IView item) => children.IndexOf(item);

    public void Insert(int index, IView child) => children.Insert(index, child);

    public bool Remove(IView child) => children.Remove(child);

    public void RemoveAt(int index) => children.RemoveAt(index);

    public IEnumerator<IView> GetEnumerator() => children.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    protected internal override IEnumerable<Element> VisibleChildren =>
        children.OfType<Element>().OrderBy(c => c is VisualElement v ? v.ZIndex : 0);

    protected virtual void OnClear()
    {
    }

    protected virtual void LayoutChildren(double x, double y, double width, double height)
    {
    }

    public void ForceLayout()
    {
    }
}

public interface IPaddingElement
{
    Thickness Padding { get; set; }
}

public class Layout<T> : Layout where T : View
{
    public new IList<T> Children => new CastList<T>(this);
}

sealed class CastList<T>(IList<IView> inner) : IList<T>
{
    public T this[int index] { get => (T)inner[index]; set => inner[index] = (IView)value!; }
    public int Count => inner.Count;
    public bool IsReadOnly => false;

    public void Add(T item) => inner.Add((IView)item!);

    public void Clear() => inner.Clear();

    public bool Contains(T item) => inner.Contains((IView)item!);

    public void CopyTo(T[] array, int arrayIndex) => inner.Cast<T>().ToArray().CopyTo(array, arrayIndex);

    public IEnumerator<T> GetEnumerator() => inner.Cast<T>().GetEnumerator();

    public int IndexOf(T item) => inner.IndexOf((IView)item!);

    public void Insert(int index, T item) => inner.Insert(index, (IView)item!);

    public bool Remove(T item) => inner.Remove((IView)item!);

    public void RemoveAt(int index) => inner.RemoveAt(index);

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class StackBase : Layout
{
    public double Spacing { get; set; } = 0d;
}

public class StackLayout : StackBase
{
    public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);

    public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty)!; set => SetValue(OrientationProperty, value); }
}

public class VerticalStackLayout : StackBase
{
}

public class HorizontalStackLayout : StackBase
{
}

public sealed class ColumnDefinition : BindableObject
{
    public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);

    public ColumnDefinition()
    {
    }

    public ColumnDefinition(GridLength width) => Width = width;

    public GridLength Width { get => (GridLength)GetValue(WidthProperty)!; set => SetValue(WidthProperty, value); }
}

public sealed class RowDefinition : BindableObject
{
    public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);

    public RowDefinition()
    {
    }

    public RowDefinition(GridLength height) => Height = height;

    public GridLength Height { get => (GridLength)GetValue(HeightProperty)!; set => SetValue(HeightProperty, value); }
}

[TypeConverter(typeof(ColumnDefinitionCollectionTypeConverter))]
public sealed class ColumnDefinitionCollection : ObservableCollection<ColumnDefinition>
{
    public ColumnDefinitionCollection()
    {
    }

    public ColumnDefinitionCollection(params ColumnDefinition[] definitions) : base(definitions)
    {
    }
}

[TypeConverter(typeof(RowDefinitionCollectionTypeConverter))]
public sealed class RowDefinitionCollection : ObservableCollection<RowDefinition>
{
    public RowDefinitionCollection()
    {
    }

    public RowDefinitionCollection(params RowDefinition[] definitions) : base(definitions)
    {
    }
}

public class Grid : Layout
{
    public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
    public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
    public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
    public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
    public static readonly BindableProperty RowDefinitionsProperty = BindableProperty.Create(nameof(RowDefinitions), typeof(RowDefinitionCollection), typeof(Grid), null,
        defaultValueCreator: _ => new RowDefinitionCollection());
    public static readonly BindableProperty ColumnDefinitionsProperty = BindableProperty.Create(nameof(ColumnDefinitions), typeof(ColumnDefinitionCollection), typeof(Grid), null,
        defaultValueCreator: _ => new ColumnDefinitionCollection());

    public RowDefinitionCollection RowDefinitions { get => (RowDefinitionCollection)GetValue(RowDefinitionsProperty)!; set => SetValue(RowDefinitionsProperty, value); }
    public ColumnDefinitionCollection ColumnDefinitions { get => (ColumnDefinitionCollection)GetValue(ColumnDefinitionsProperty)!; set => SetValue(ColumnDefinitionsProperty, value); }

    public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty)!;

    public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty)!;

    public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);

    public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);

    public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);

    public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);

    public void SetRow(IView view, int row) => SetRow((BindableObject)view, row);

    public void SetColumn(IView view, int column) => SetColumn((BindableObject)view, column);

    public void SetRowSpan(IView view, int span) => SetRowSpan((BindableObject)view, span);

    public void SetColumnSpan(IView view, int span) => SetColumnSpan((BindableObject)view, span);

    public int GetRow(IView view) => GetRow((BindableObject)view);

    public int GetColumn(IView view) => GetColumn((BindableObject)view);

    public void Add(IView view, int column = 0, int row = 0)
    {
        SetColumn((BindableObject)view, column);
        SetRow((BindableObject)view, row);
        base.Add(view);
    }

    public void AddColumnDefinition(ColumnDefinition definition) => ColumnDefinitions.Add(definition);

    protected internal override IEnumerable<Element> VisibleChildren =>
        base.VisibleChildren.OrderBy(c => GetRow(c)).ThenBy(c => GetColumn(c));
}

[Flags]
public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = -1 }

public class AbsoluteLayout : Layout
{
    public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rect), typeof(AbsoluteLayout), new Rect(0, 0, -1, -1));
    public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);

    public static double AutoSize => -1;

    public static void SetLayoutBounds(BindableObject bindable, Rect bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);

    public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);

    public void SetLayoutBounds(IView view, Rect bounds) => SetLayoutBounds((BindableObject)view, bounds);

    public void SetLayoutFlags(IView view, AbsoluteLayoutFlags flags) => SetLayoutFlags((BindableObject)view, flags);
}

public class FlexLayout : Layout
{
    public Layouts.FlexDirection Direction { get; set; }
    public Layouts.FlexWrap Wrap { get; set; }
}

[ContentProperty(nameof(Content))]
public class ContentView : TemplatedView
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
        propertyChanged: (b, o, n) => ((ContentView)b).ReplaceChild((Element?)o, (Element?)n));

    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
}

public class TemplatedView : Layout
{
    public static readonly BindableProperty ControlTemplateProperty = BindableProperty.Create(nameof(ControlTemplate), typeof(ControlTemplate), typeof(TemplatedView));

    public ControlTemplate? ControlTemplate { get => (ControlTemplate?)GetValue(ControlTemplateProperty); set => SetValue(ControlTemplateProperty, value); }

    protected void ReplaceChild(Element? oldChild, Element? newChild)
    {
        if (oldChild != null)
        {
            RemoveLogicalChild(oldChild);
        }

        if (newChild != null)
        {
            AddLogicalChild(newChild);
        }
    }

    protected object? GetTemplateChild(string name) => FindByName(name);

    protected internal override IEnumerable<Element> VisibleChildren => LogicalChildren;
}

public class ScrolledEventArgs(double x, double y) : EventArgs
{
    public double ScrollX { get; } = x;
    public double ScrollY { get; } = y;
}

public enum ScrollToPosition { MakeVisible, Start, Center, End }

public enum ScrollBarVisibility { Default, Always, Never }

[ContentProperty(nameof(Content))]
public class ScrollView : Layout
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView),
        propertyChanged: (b, o, n) =>
        {
            var scroll = (ScrollView)b;
            if (o is Element old)
            {
                scroll.RemoveLogicalChild(old);
            }

            if (n is Element child)
            {
                scroll.AddLogicalChild(child);
            }
        });
    public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);

    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty)!; set => SetValue(OrientationProperty, value); }
    public double ScrollX { get; private set; }
    public double ScrollY { get; private set; }
    /// <summary>
    /// This gives the ScrollView's own Width and Height, not the measured size of Content as in
    /// MAUI, so it never exceeds the viewport.
    /// </summary>
    public Size ContentSize => new(Width, Height);
    public ScrollBarVisibility HorizontalScrollBarVisibility { get; set; }
    public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }

    public event EventHandler<ScrolledEventArgs>? Scrolled;

    /// <summary>
    /// The animated flag is ignored here: the offsets are stored as given and Scrolled is raised
    /// before the task returns, already completed. MAUI instead scrolls through the platform and
    /// finishes the task when the scroll is done.
    /// </summary>
    public Task ScrollToAsync(double x, double y, bool animated)
    {
        ScrollX = x;
        ScrollY = y;
        Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
        return Task.CompletedTask;
    }

    /// <summary>
    /// This does nothing and completes at once. MAUI scrolls so that the element sits at the
    /// requested position, and this stub leaves ScrollX and ScrollY unchanged and raises no
    /// Scrolled event.
    /// </summary>
    public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => Task.CompletedTask;

    protected internal override IEnumerable<Element> VisibleChildren => LogicalChildren;
}

[ContentProperty(nameof(Content))]
public class Border : View
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Border),
        propertyChanged: (b, o, n) =>
        {
            var border = (Border)b;
            if (o is Element old)
            {
                border.RemoveLogicalChild(old);
            }

            if (n is Element child)
            {
                border.AddLogicalChild(child);
            }
        });
    public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(Border));
    public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(Border), 1d);
    public static readonly BindableProperty StrokeShapeProperty = BindableProperty.Create(nameof(StrokeShape), typeof(object), typeof(Border));
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Border), Thickness.Zero);

    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty)!; set => SetValue(StrokeThicknessProperty, value); }
    public object? StrokeShape { get => GetValue(StrokeShapeProperty); set => SetValue(StrokeShapeProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty)!; set => SetValue(PaddingProperty, value); }
    public DoubleCollection? StrokeDashArray { get; set; }
    public PenLineCap StrokeLineCap { get; set; }
}

public enum PenLineCap { Flat, Square, Round }

public sealed class DoubleCollection : ObservableCollection<double>
{
}

public class Frame : ContentView
{
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);
    public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame));

    public bool HasShadow { get; set; } = true;
    public float CornerRadius { get => (float)GetValue(CornerRadiusProperty)!; set => SetValue(CornerRadiusProperty, value); }
    public Color? BorderColor { get => (Color?)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
}

public class RefreshView : ContentView
{
    public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(RefreshView), false, BindingMode.TwoWay);
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RefreshView));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(RefreshView));

    public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty)!; set => SetValue(IsRefreshingProperty, value); }
    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public event EventHandler? Refreshing;

    public void Refresh()
    {
        IsRefreshing = true;
        Refreshing?.Invoke(this, EventArgs.Empty);
        Command?.Execute(CommandParameter);
    }
}

public class SwipeItem : MenuItem
{
    public Color? BackgroundColor { get; set; }
    public bool IsVisible { get; set; } = true;
    public event EventHandler<EventArgs>? Invoked;

    public void OnInvoked()
    {
        Command?.Execute(CommandParameter);
        Invoked?.Invoke(this, EventArgs.Empty);
        OnClicked();
    }
}

public enum SwipeMode { Reveal, Execute }

public sealed class SwipeItems : ObservableCollection<Element>
{
    public SwipeItems()
    {
    }

    public SwipeItems(IEnumerable<SwipeItem> items) : base(items)
    {
    }

    public SwipeMode Mode { get; set; }
}

public class SwipeView : ContentView
{
    public SwipeItems LeftItems { get; set; } = new();
    public SwipeItems RightItems { get; set; } = new();
    public SwipeItems TopItems { get; set; } = new();
    public SwipeItems BottomItems { get; set; } = new();
    public double Threshold { get; set; }

    /// <summary>
    /// This is empty, so no swipe items are revealed. In MAUI, Open shows the items on the named
    /// side.
    /// </summary>
    public void Open(OpenSwipeItem item, bool animated = true)
    {
    }

    /// <summary>
    /// This is empty, unlike MAUI, where Close hides any swipe items that are open.
    /// </summary>
    public void Close(bool animated = true)
    {
    }

    protected internal override IEnumerable<Element> VisibleChildren =>
        base.VisibleChildren.Concat(LeftItems.Concat(RightItems).OfType<Element>());
}

public enum OpenSwipeItem { LeftItems, TopItems, RightItems, BottomItems }

public sealed class ControlTemplate : ElementTemplate
{
    public ControlTemplate()
    {
    }

    public ControlTemplate(Func<object> createTemplate) : base(createTemplate)
    {
    }
}
