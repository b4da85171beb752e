// Stand-in for Microsoft.Maui.Controls: the element tree, visual elements, resources, styles, behaviors and gestures.
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls;

public class ElementEventArgs(Element element) : EventArgs
{
    public Element Element { get; } = element;
}

public sealed class HandlerChangingEventArgs(IElementHandler? oldHandler, IElementHandler? newHandler) : EventArgs
{
    public IElementHandler? OldHandler { get; } = oldHandler;
    public IElementHandler? NewHandler { get; } = newHandler;
}

public interface INameScope
{
    object? FindByName(string name);
    void RegisterName(string name, object scopedElement);
    void UnregisterName(string name);
}

public sealed class NameScope(INameScope? parent = null) : INameScope
{
    readonly Dictionary<string, object> names = new();

    public object? FindByName(string name) => names.GetValueOrDefault(name) ?? parent?.FindByName(name);

    public void RegisterName(string name, object scopedElement) => names[name] = scopedElement;

    public void UnregisterName(string name) => names.Remove(name);
}

public static class NameScopeExtensions
{
    public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name)!;
}

public abstract class Element : BindableObject, IElement
{
    public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element));

    readonly List<Element> logicalChildren = new();
    Element? parent;
    IElementHandler? handler;

    public event EventHandler<ElementEventArgs>? ChildAdded;
    public event EventHandler<ElementEventArgs>? ChildRemoved;
    public event EventHandler<ElementEventArgs>? DescendantAdded;
    public event EventHandler<ElementEventArgs>? DescendantRemoved;
    public event EventHandler? ParentChanged;
    public event EventHandler? HandlerChanged;
    public event EventHandler<HandlerChangingEventArgs>? HandlerChanging;

    public Guid Id { get; } = Guid.NewGuid();
    public string? AutomationId { get => (string?)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
    public string? StyleId { get; set; }

    internal INameScope? NameScope { get; set; }

    public Element? Parent
    {
        get => parent;
        set
        {
            if (parent == value)
            {
                return;
            }

            parent = value;
            if (value != null && !IsSet(BindingContextProperty))
            {
                SetInheritedBindingContext(this, value.BindingContext);
            }
            else if (value != null)
            {
                var context = value.BindingContext;
                if (GetBindingContextInheritance())
                {
                    SetInheritedBindingContext(this, context);
                }
            }

            OnParentSet();
            ReapplyRelativeBindings(this);
            ParentChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    bool GetBindingContextInheritance() => true;

    public IElementHandler? Handler
    {
        get => handler;
        set
        {
            HandlerChanging?.Invoke(this, new HandlerChangingEventArgs(handler, value));
            OnHandlerChanging(new HandlerChangingEventArgs(handler, value));
            handler = value;
            OnHandlerChanged();
            HandlerChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    IElement? IElement.Parent => Parent;

    public IReadOnlyList<Element> LogicalChildren => logicalChildren;

    static void ReapplyRelativeBindings(Element element)
    {
        element.ApplyRelativeBindings();
        foreach (var child in element.logicalChildren.ToArray())
        {
            ReapplyRelativeBindings(child);
        }
    }

    protected internal virtual IEnumerable<Element> VisibleChildren => logicalChildren;

    public IEnumerable<Element> GetVisualTreeDescendants()
    {
        yield return this;
        foreach (var child in logicalChildren.ToArray())
        {
            foreach (var descendant in child.GetVisualTreeDescendants())
            {
                yield return descendant;
            }
        }
    }

    public object? FindByName(string name)
    {
        for (Element? element = this; element != null; element = element.Parent)
        {
            if (element.NameScope?.FindByName(name) is { } found)
            {
                return found;
            }
        }

        return null;
    }

    protected internal void AddLogicalChild(Element element)
    {
        if (logicalChildren.Contains(element))
        {
            return;
        }

        logicalChildren.Add(element);
        element.Parent = this;
        OnChildAdded(element);
    }

    protected internal void InsertLogicalChild(int index, Element element)
    {
        logicalChildren.Insert(Math.Min(index, logicalChildren.Count), element);
        element.Parent = this;
        OnChildAdded(element);
    }

    protected internal void RemoveLogicalChild(Element element)
    {
        var index = logicalChildren.IndexOf(element);
        if (index < 0)
        {
            return;
        }

        logicalChildren.RemoveAt(index);
        if (element.Parent == this)
        {
            element.Parent = null;
        }

        OnChildRemoved(element, index);
    }

    protected internal void ClearLogicalChildren()
    {
        foreach (var child in logicalChildren.ToArray())
        {
            RemoveLogicalChild(child);
        }
    }

    protected virtual void OnChildAdded(Element child)
    {
        ChildAdded?.Invoke(this, new ElementEventArgs(child));
        for (var element = this; element != null; element = element.Parent)
        {
            element.DescendantAdded?.Invoke(this, new ElementEventArgs(child));
        }
    }

    protected virtual void OnChildRemoved(Element child, int oldLogicalIndex)
    {
        ChildRemoved?.Invoke(this, new ElementEventArgs(child));
        // Removal raises DescendantRemoved only on this element and only for the removed child,
        // unlike Microsoft.Maui.Controls, which also notifies each ancestor and each descendant of
        // the removed child; OnChildAdded here notifies ancestors, but still only for the added
        // child.
        DescendantRemoved?.Invoke(this, new ElementEventArgs(child));
    }

    protected virtual void OnParentSet()
    {
    }

    protected virtual void OnHandlerChanged()
    {
    }

    protected virtual void OnHandlerChanging(HandlerChangingEventArgs args)
    {
    }

    protected override void OnBindingContextChanged()
    {
        foreach (var child in logicalChildren.ToArray())
        {
            SetInheritedBindingContext(child, BindingContext);
        }

        base.OnBindingContextChanged();
    }

    public bool TryFindResource(string key, out object? value)
    {
        for (Element? element = this; element != null; element = element.Parent)
        {
            if (element is IResourcesProvider { IsResourcesCreated: true } provider && provider.Resources.TryGetValue(key, out value))
            {
                return true;
            }
        }

        value = null;
        return Application.Current?.Resources.TryGetValue(key, out value) == true;
    }
}

public interface IResourcesProvider
{
    bool IsResourcesCreated { get; }
    ResourceDictionary Resources { get; set; }
}

public abstract class NavigableElement : Element
{
    public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement),
        propertyChanged: (b, o, n) =>
        {
            ((Style?)o)?.UnApply(b);
            ((Style?)n)?.Apply(b);
        });

    public INavigation Navigation => NavigationProxy.For(this);

    public Style? Style { get => (Style?)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }

    public IList<string> StyleClass { get; set; } = new List<string>();
    public IList<string> @class { get => StyleClass; set => StyleClass = value; }
}

public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }

public class VisualElement : NavigableElement, IView, IResourcesProvider
{
    public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
    public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement));
    public static readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Brush), typeof(VisualElement));
    public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(double), typeof(VisualElement), -1d);
    public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(double), typeof(VisualElement), -1d);
    public static readonly BindableProperty XProperty = BindableProperty.Create(nameof(X), typeof(double), typeof(VisualElement), 0d);
    public static readonly BindableProperty YProperty = BindableProperty.Create(nameof(Y), typeof(double), typeof(VisualElement), 0d);
    public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
    public static readonly BindableProperty BehaviorsProperty = BindableProperty.Create(nameof(Behaviors), typeof(IList<Behavior>), typeof(VisualElement));
    public static readonly BindableProperty TriggersProperty = BindableProperty.Create(nameof(Triggers), typeof(IList<TriggerBase>), typeof(VisualElement));

    ResourceDictionary? resources;
    BehaviorCollection? behaviors;
    ObservableCollection<TriggerBase>? triggers;
    bool loaded;

    public event EventHandler? SizeChanged;
    public event EventHandler? Loaded;
    public event EventHandler? Unloaded;
    public event EventHandler<FocusEventArgs>? Focused;
    public event EventHandler<FocusEventArgs>? Unfocused;
    public event EventHandler? MeasureInvalidated;
    public event EventHandler? ChildrenReordered;

    public bool IsVisible { get => (bool)GetValue(IsVisibleProperty)!; set => SetValue(IsVisibleProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty)!; set => SetValue(IsEnabledProperty, value); }
    public double Opacity { get; set; } = 1d;
    public Color? BackgroundColor { get => (Color?)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
    public Brush? Background { get => (Brush?)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
    public double WidthRequest { get; set; } = -1d;
    public double HeightRequest { get; set; } = -1d;
    public double MaximumWidthRequest { get; set; } = double.PositiveInfinity;
    public double MaximumHeightRequest { get; set; } = double.PositiveInfinity;
    public double Width => (double)GetValue(WidthProperty)!;
    public double Height => (double)GetValue(HeightProperty)!;
    public double X => (double)GetValue(XProperty)!;
    public double Y => (double)GetValue(YProperty)!;
    public Rect Bounds => new(X, Y, Width, Height);
    public Rect Frame => Bounds;
    public double Rotation { get; set; } = 0d;
    public double RotationY { get; set; } = 0d;
    public double Scale { get; set; } = 1d;
    public bool InputTransparent { get; set; } = false;
    public bool IsFocused => (bool)GetValue(IsFocusedProperty)!;
    public FlowDirection FlowDirection { get; set; } = FlowDirection.MatchParent;
    public int ZIndex { get; set; } = 0;
    public Shadow? Shadow { get; set; }

    public IList<Behavior> Behaviors => behaviors ??= new BehaviorCollection(this);
    /// <summary>
    /// Triggers added to this collection are attached to the element, but removing a trigger never
    /// detaches it or restores the values its setters applied, unlike MAUI, which detaches removed
    /// triggers.
    /// </summary>
    public IList<TriggerBase> Triggers => triggers ??= CreateTriggers();

    public bool IsResourcesCreated => resources != null;

    public ResourceDictionary Resources
    {
        get => resources ??= new ResourceDictionary();
        set => resources = value;
    }

    ObservableCollection<TriggerBase> CreateTriggers()
    {
        var collection = new ObservableCollection<TriggerBase>();
        collection.CollectionChanged += (_, e) =>
        {
            foreach (TriggerBase trigger in e.NewItems ?? Array.Empty<TriggerBase>())
            {
                trigger.Attach(this);
            }
        };
        return collection;
    }

    public void Layout(Rect bounds)
    {
        var changed = bounds.Width != Width || bounds.Height != Height;
        SetValue(XProperty, bounds.X);
        SetValue(YProperty, bounds.Y);
        SetValue(WidthProperty, bounds.Width);
        SetValue(HeightProperty, bounds.Height);
        if (changed)
        {
            OnSizeAllocated(bounds.Width, bounds.Height);
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    protected virtual void OnSizeAllocated(double width, double height)
    {
    }

    /// <summary>
    /// With no HeightRequest the height is fixed at 40, and with no WidthRequest the width is the
    /// full width constraint, for example a constraint of 300 gives 300 by 40; MAUI instead asks
    /// the platform handler for the content's desired size.
    /// </summary>
    public virtual SizeRequest Measure(double widthConstraint, double heightConstraint, MeasureFlags flags = MeasureFlags.None) =>
        new(new Size(WidthRequest < 0 ? widthConstraint : WidthRequest, HeightRequest < 0 ? 40 : HeightRequest));

    public void InvalidateMeasure() => MeasureInvalidated?.Invoke(this, EventArgs.Empty);

    public void InvalidateMeasureNonVirtual(Internals.InvalidationTrigger trigger) => InvalidateMeasure();

    protected virtual void InvalidateMeasureOverride() => InvalidateMeasure();

    /// <summary>
    /// Focus always sets IsFocused, raises Focused and returns true without any handler or platform
    /// view, whereas MAUI's Focus can return false when the element cannot take focus.
    /// </summary>
    public bool Focus()
    {
        SetValue(IsFocusedProperty, true);
        Focused?.Invoke(this, new FocusEventArgs(this, true));
        return true;
    }

    public void Unfocus()
    {
        SetValue(IsFocusedProperty, false);
        Unfocused?.Invoke(this, new FocusEventArgs(this, false));
    }

    internal void SendLoaded()
    {
        if (!loaded)
        {
            loaded = true;
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        foreach (var child in LogicalChildren.OfType<VisualElement>().ToArray())
        {
            child.SendLoaded();
        }
    }

    internal void SendUnloaded()
    {
        if (loaded)
        {
            loaded = false;
            Unloaded?.Invoke(this, EventArgs.Empty);
        }

        foreach (var child in LogicalChildren.OfType<VisualElement>().ToArray())
        {
            child.SendUnloaded();
        }
    }

    protected override void OnChildAdded(Element child)
    {
        base.OnChildAdded(child);
        if (loaded && child is VisualElement visual)
        {
            visual.SendLoaded();
        }
    }

    protected void OnChildrenReordered() => ChildrenReordered?.Invoke(this, EventArgs.Empty);
}

public sealed class FocusEventArgs(VisualElement visualElement, bool isFocused) : EventArgs
{
    public VisualElement VisualElement { get; } = visualElement;
    public bool IsFocused { get; } = isFocused;
}

[Flags]
public enum MeasureFlags { None = 0, IncludeMargins = 1 }

public struct SizeRequest
{
    public SizeRequest(Size request, Size minimum)
    {
        Request = request;
        Minimum = minimum;
    }

    public SizeRequest(Size request) : this(request, request)
    {
    }

    public Size Request { get; set; }
    public Size Minimum { get; set; }
}

public class Shadow : Element
{
    public Brush? Brush { get; set; }
    public Point Offset { get; set; }
    public float Radius { get; set; }
    public float Opacity { get; set; }
}

public class View : VisualElement, IViewWithGestures
{
    public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), Thickness.Zero);
    public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

    ObservableCollection<IGestureRecognizer>? gestureRecognizers;

    public Thickness Margin { get => (Thickness)GetValue(MarginProperty)!; set => SetValue(MarginProperty, value); }
    public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty)!; set => SetValue(HorizontalOptionsProperty, value); }
    public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;

    public IList<IGestureRecognizer> GestureRecognizers
    {
        get
        {
            if (gestureRecognizers == null)
            {
                gestureRecognizers = new ObservableCollection<IGestureRecognizer>();
                gestureRecognizers.CollectionChanged += (_, e) =>
                {
                    foreach (var item in e.NewItems?.OfType<GestureRecognizer>() ?? [])
                    {
                        item.Parent = this;
                    }
                };
            }

            return gestureRecognizers;
        }
    }

    internal bool HasGestureRecognizers => gestureRecognizers?.Count > 0;
}

internal interface IViewWithGestures
{
    IList<IGestureRecognizer> GestureRecognizers { get; }
}

public class ResourceDictionary : IDictionary<string, object>, IEnumerable
{
    readonly Dictionary<string, object> values = new();
    readonly List<ResourceDictionary> merged = new();

    public ICollection<ResourceDictionary> MergedDictionaries => merged;
    public Uri? Source { get; set; }

    internal static event Action<ResourceDictionary, string>? ValueChanged;

    public object this[string key]
    {
        get => TryGetValue(key, out var value) ? value! : throw new KeyNotFoundException($"The resource '{key}' is not present in the dictionary.");
        set
        {
            values[key] = value;
            ValueChanged?.Invoke(this, key);
        }
    }

    public ICollection<string> Keys => values.Keys;
    public ICollection<object> Values => values.Values;
    public int Count => values.Count;
    public bool IsReadOnly => false;

    public void Add(string key, object value) => this[key] = value;

    public void Add(ResourceDictionary mergedResourceDictionary) => merged.Add(mergedResourceDictionary);

    public bool ContainsKey(string key) => TryGetValue(key, out _);

    public bool Remove(string key) => values.Remove(key);

    public bool TryGetValue(string key, out object value)
    {
        if (values.TryGetValue(key, out value!))
        {
            return true;
        }

        foreach (var dictionary in merged)
        {
            if (dictionary.TryGetValue(key, out value))
            {
                return true;
            }
        }

        return false;
    }

    public void Add(KeyValuePair<string, object> item) => values[item.Key] = item.Value;

    public void Clear() => values.Clear();

    public bool Contains(KeyValuePair<string, object> item) => values.Contains(item);

    public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)values).CopyTo(array, arrayIndex);

    public bool Remove(KeyValuePair<string, object> item) => values.Remove(item.Key);

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

[ContentProperty(nameof(Setters))]
public sealed class Style
{
    public Style(Type targetType) => TargetType = targetType;

    public Type TargetType { get; }
    public Style? BasedOn { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();
    public IList<TriggerBase> Triggers { get; } = new List<TriggerBase>();
    public IList<Behavior> Behaviors { get; } = new List<Behavior>();

    internal void Apply(BindableObject target)
    {
        BasedOn?.Apply(target);
        foreach (var setter in Setters)
        {
            setter.Apply(target);
        }
    }

    /// <summary>
    /// This stub's UnApply is empty, so replacing or clearing a Style leaves every value the old
    /// style's setters wrote; MAUI restores the values that were in place before the style was
    /// applied.
    /// </summary>
    internal void UnApply(BindableObject target)
    {
    }
}

[ContentProperty(nameof(Value))]
public sealed class Setter
{
    public BindableProperty? Property { get; set; }
    public object? Value { get; set; }
    public string? TargetName { get; set; }

    internal void Apply(BindableObject target)
    {
        if (TargetName != null && target is Element element)
        {
            target = element.FindByName(TargetName) as BindableObject ?? target;
        }

        if (Property == null)
        {
            return;
        }

        if (Value is BindingBase binding)
        {
            target.SetBinding(Property, binding);
        }
        else if (Value is DynamicResourceReference reference && target is Element owner)
        {
            // The resource is looked up once, when the setter applies, and the property is set to
            // null if the key is not found; a later change to the resource does not reach the
            // property, unlike a MAUI dynamic resource, which keeps tracking its key.
            target.SetValue(Property, owner.TryFindResource(reference.Key, out var value) ? value : null);
        }
        else
        {
            target.SetValue(Property, Value);
        }
    }
}

internal sealed record DynamicResourceReference(string Key);

public abstract class TriggerBase : BindableObject
{
    public Type? TargetType { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();

    internal abstract void Attach(BindableObject target);
}

public abstract class TriggerAction
{
    protected internal abstract void Invoke(object sender);
}

public abstract class TriggerAction<T> : TriggerAction where T : BindableObject
{
    protected internal override void Invoke(object sender) => Invoke((T)sender);

    protected abstract void Invoke(T sender);
}

[ContentProperty(nameof(Setters))]
public sealed class DataTrigger : TriggerBase
{
    public DataTrigger(Type targetType) => TargetType = targetType;

    public BindingBase? Binding { get; set; }
    public object? Value { get; set; }

    internal override void Attach(BindableObject target)
    {
        if (Binding == null)
        {
            return;
        }

        var probe = new TriggerProbe(() =>
        {
            var current = target.GetValue(TriggerProbe.ValueProperty);
            // The condition is met when the bound value and Value give equal ToString text, so
            // both being null also counts as a match. When the condition later turns false the
            // setters' values stay in place, unlike MAUI's DataTrigger, which restores the earlier
            // values on deactivation.
            return Equals(current?.ToString(), Value?.ToString());
        }, active =>
        {
            if (active)
            {
                foreach (var setter in Setters)
                {
                    setter.Apply(target);
                }
            }
        });
        target.SetBinding(TriggerProbe.ValueProperty, Binding);
        target.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == TriggerProbe.ValueProperty.PropertyName)
            {
                probe.Evaluate();
            }
        };
        probe.Evaluate();
    }
}

sealed class TriggerProbe(Func<bool> condition, Action<bool> changed)
{
    internal static readonly BindableProperty ValueProperty = BindableProperty.CreateAttached("TriggerValue", typeof(object), typeof(TriggerProbe), null);

    bool? state;

    internal void Evaluate()
    {
        var active = condition();
        if (state != active)
        {
            state = active;
            changed(active);
        }
    }
}

public abstract class Behavior : BindableObject, IAttachedObject
{
    protected Behavior() : this(typeof(BindableObject))
    {
    }

    internal Behavior(Type associatedType) => AssociatedType = associatedType;

    protected Type AssociatedType { get; }

    public void AttachTo(BindableObject bindable) => OnAttachedTo(bindable);

    public void DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);

    protected virtual void OnAttachedTo(BindableObject bindable)
    {
    }

    protected virtual void OnDetachingFrom(BindableObject bindable)
    {
    }
}

public abstract class Behavior<T> : Behavior where T : BindableObject
{
    protected Behavior() : base(typeof(T))
    {
    }

    protected override void OnAttachedTo(BindableObject bindable) => OnAttachedTo((T)bindable);

    protected override void OnDetachingFrom(BindableObject bindable) => OnDetachingFrom((T)bindable);

    protected virtual void OnAttachedTo(T bindable)
    {
    }

    protected virtual void OnDetachingFrom(T bindable)
    {
    }
}

public interface IAttachedObject
{
    void AttachTo(BindableObject bindable);
    void DetachFrom(BindableObject bindable);
}

sealed class BehaviorCollection(BindableObject owner) : Collection<Behavior>
{
    protected override void InsertItem(int index, Behavior item)
    {
        base.InsertItem(index, item);
        item.AttachTo(owner);
    }

    protected override void RemoveItem(int index)
    {
        var item = this[index];
        base.RemoveItem(index);
        item.DetachFrom(owner);
    }

    protected override void ClearItems()
    {
        foreach (var item in this.ToArray())
        {
            item.DetachFrom(owner);
        }

        base.ClearItems();
    }
}

public interface IGestureRecognizer : INotifyPropertyChanged
{
}

public class GestureRecognizer : Element, IGestureRecognizer
{
}

public sealed class TappedEventArgs(object? parameter) : EventArgs
{
    public object? Parameter { get; } = parameter;
    /// <summary>
    /// Buttons is always Primary and GetPosition always gives (0, 0), whatever input occurred and
    /// whatever element is passed, whereas MAUI reports the pressed button and the actual tap
    /// position, or null when it has none.
    /// </summary>
    public ButtonsMask Buttons => ButtonsMask.Primary;

    public Point? GetPosition(Element? relativeTo) => new Point(0, 0);
}

[Flags]
public enum ButtonsMask { Primary = 1, Secondary = 2 }

public sealed class TapGestureRecognizer : GestureRecognizer
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));

    public event EventHandler<TappedEventArgs>? Tapped;

    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public ButtonsMask Buttons { get; set; } = ButtonsMask.Primary;

    public void SendTapped(View sender)
    {
        if (Command?.CanExecute(CommandParameter) ?? true)
        {
            Command?.Execute(CommandParameter);
        }

        Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
    }
}

public enum GestureStatus { Started, Running, Completed, Canceled }

public sealed class PanUpdatedEventArgs(GestureStatus type, int gestureId, double totalX = 0, double totalY = 0) : EventArgs
{
    public GestureStatus StatusType { get; } = type;
    public double TotalX { get; } = totalX;
    public double TotalY { get; } = totalY;
}

public sealed class PanGestureRecognizer : GestureRecognizer
{
    public event EventHandler<PanUpdatedEventArgs>? PanUpdated;
}

public sealed class LongPressGestureRecognizer : GestureRecognizer
{
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LongPressGestureRecognizer));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(LongPressGestureRecognizer));

    public ICommand? Command { get => (ICommand?)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object? CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public event EventHandler<LongPressedEventArgs>? LongPressed;
}

public sealed class LongPressedEventArgs(object? parameter) : EventArgs
{
    public object? Parameter { get; } = parameter;
}

public class DragStartingEventArgs : EventArgs
{
    public bool Cancel { get; set; }
    public bool Handled { get; set; }
    public DataPackage Data { get; } = new();
}

public sealed class DropEventArgs : EventArgs
{
    public DataPackageView Data { get; } = new(new DataPackage());
    public bool Handled { get; set; }
}

public sealed class DataPackage
{
    public DataPackagePropertySet Properties { get; } = new();
    public string? Text { get; set; }
    public DataPackageView View => new(this);
}

public sealed class DataPackageView(DataPackage package)
{
    public DataPackagePropertySetView Properties => new(package.Properties);

    public Task<string?> GetTextAsync() => Task.FromResult(package.Text);
}

public sealed class DataPackagePropertySet : Dictionary<string, object>
{
}

public sealed class DataPackagePropertySetView(DataPackagePropertySet set) : IReadOnlyDictionary<string, object>
{
    public object this[string key] => set[key];
    public IEnumerable<string> Keys => set.Keys;
    public IEnumerable<object> Values => set.Values;
    public int Count => set.Count;

    public bool ContainsKey(string key) => set.ContainsKey(key);

    public bool TryGetValue(string key, out object value) => set.TryGetValue(key, out value!);

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => set.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public sealed class DragGestureRecognizer : GestureRecognizer
{
    public event EventHandler<DragStartingEventArgs>? DragStarting;
}

public sealed class DropGestureRecognizer : GestureRecognizer
{
    public bool AllowDrop { get; set; } = true;
    public event EventHandler<DropEventArgs>? Drop;
}

public static class VisualStateManager
{
    public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(IList<VisualStateGroup>), typeof(VisualElement), null,
        defaultValueCreator: _ => new List<VisualStateGroup>());

    public static class CommonStates
    {
        public const string Normal = "Normal";
        public const string Disabled = "Disabled";
        public const string Focused = "Focused";
        public const string Selected = "Selected";
    }

    public static IList<VisualStateGroup> GetVisualStateGroups(VisualElement visualElement) => (IList<VisualStateGroup>)visualElement.GetValue(VisualStateGroupsProperty)!;

    public static bool GoToState(VisualElement visualElement, string name)
    {
        foreach (var group in GetVisualStateGroups(visualElement))
        {
            if (group.States.FirstOrDefault(s => s.Name == name) is { } state)
            {
                // Entering a state applies its setters but does not undo the setters of the
                // group's previous state, unlike MAUI's VisualStateManager, which unapplies the
                // old state first; the search also stops at the first group holding a state of
                // that name.
                group.CurrentState = state;
                foreach (var setter in state.Setters)
                {
                    setter.Apply(visualElement);
                }

                return true;
            }
        }

        return false;
    }
}

[ContentProperty(nameof(States))]
public sealed class VisualStateGroup
{
    public string? Name { get; set; }
    public IList<VisualState> States { get; } = new List<VisualState>();
    public VisualState? CurrentState { get; internal set; }
}

[ContentProperty(nameof(Setters))]
public sealed class VisualState
{
    public string? Name { get; set; }
    public IList<Setter> Setters { get; } = new List<Setter>();
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ContentPropertyAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

public static class AutomationProperties
{
    public static readonly BindableProperty HelpTextProperty = BindableProperty.CreateAttached("HelpText", typeof(string), typeof(AutomationProperties), null);
    public static readonly BindableProperty NameProperty = BindableProperty.CreateAttached("Name", typeof(string), typeof(AutomationProperties), null);
    public static readonly BindableProperty IsInAccessibleTreeProperty = BindableProperty.CreateAttached("IsInAccessibleTree", typeof(bool?), typeof(AutomationProperties), null);
}

public static class SemanticProperties
{
    public static readonly BindableProperty DescriptionProperty = BindableProperty.CreateAttached("Description", typeof(string), typeof(SemanticProperties), null);
}

public static class ViewExtensions
{
    /// <summary>
    /// The rotation is set at once and the task completes with true right away; length and easing
    /// are ignored, whereas MAUI animates over length milliseconds and completes only when the
    /// animation ends.
    /// </summary>
    public static Task<bool> RotateTo(this VisualElement view, double rotation, uint length = 250, Easing? easing = null) => Set(() => view.Rotation = rotation);

    public static Task<bool> RotateYTo(this VisualElement view, double rotation, uint length = 250, Easing? easing = null) => Set(() => view.RotationY = rotation);

    static Task<bool> Set(Action action)
    {
        action();
        return Task.FromResult(true);
    }
}

public sealed class Easing
{
    readonly Func<double, double> function;

    public Easing(Func<double, double> easingFunc) => function = easingFunc;

    public static readonly Easing Linear = new(x => x);
    public static readonly Easing SinIn = new(x => 1 - Math.Cos(x * Math.PI / 2));
}
