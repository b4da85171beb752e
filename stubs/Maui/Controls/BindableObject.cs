// Stand-in for Microsoft.Maui.Controls: bindable objects and properties, bindings and value conversion.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.Controls;

public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
public delegate object CoerceValueDelegate(BindableObject bindable, object value);
public delegate object CreateDefaultValueDelegate(BindableObject bindable);

public sealed class BindableProperty
{
    public static readonly object UnsetValue = new();

    /// <summary>
    /// Unlike MAUI, which throws ArgumentNullException for a null property name, return type or
    /// declaring type, this stub has no null checks. A null return type here fails only on a later
    /// dereference.
    /// </summary>
    BindableProperty(string propertyName, Type returnType, Type declaringType, object? defaultValue, BindingMode defaultBindingMode,
        ValidateValueDelegate? validateValue, BindingPropertyChangedDelegate? propertyChanged, BindingPropertyChangingDelegate? propertyChanging,
        CoerceValueDelegate? coerceValue, CreateDefaultValueDelegate? defaultValueCreator, bool isReadOnly)
    {
        if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue))
        {
            throw new ArgumentException($"Default value did not match return type. Property: {returnType} {declaringType.Name}.{propertyName} Default value type: {defaultValue.GetType().Name}", nameof(defaultValue));
        }

        PropertyName = propertyName;
        ReturnType = returnType;
        DeclaringType = declaringType;
        DefaultValue = defaultValue ?? (returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null ? Activator.CreateInstance(returnType) : null);
        DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
        ValidateValue = validateValue;
        PropertyChanged = propertyChanged;
        PropertyChanging = propertyChanging;
        CoerceValue = coerceValue;
        DefaultValueCreator = defaultValueCreator;
        IsReadOnly = isReadOnly;
    }

    public string PropertyName { get; }
    public Type ReturnType { get; }
    public Type DeclaringType { get; }
    public object? DefaultValue { get; }
    public BindingMode DefaultBindingMode { get; }
    public bool IsReadOnly { get; }
    internal ValidateValueDelegate? ValidateValue { get; }
    internal BindingPropertyChangedDelegate? PropertyChanged { get; }
    internal BindingPropertyChangingDelegate? PropertyChanging { get; }
    internal CoerceValueDelegate? CoerceValue { get; }
    internal CreateDefaultValueDelegate? DefaultValueCreator { get; }

    public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object? defaultValue = null,
        BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate? validateValue = null,
        BindingPropertyChangedDelegate? propertyChanged = null, BindingPropertyChangingDelegate? propertyChanging = null,
        CoerceValueDelegate? coerceValue = null, CreateDefaultValueDelegate? defaultValueCreator = null) =>
        new(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator, false);

    public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object? defaultValue,
        BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate? validateValue = null,
        BindingPropertyChangedDelegate? propertyChanged = null, BindingPropertyChangingDelegate? propertyChanging = null,
        CoerceValueDelegate? coerceValue = null, CreateDefaultValueDelegate? defaultValueCreator = null) =>
        Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);

    public override string ToString() => $"{DeclaringType.Name}.{PropertyName}";
}

public sealed class BindablePropertyKey
{
    internal BindablePropertyKey(BindableProperty property) => BindableProperty = property;

    public BindableProperty BindableProperty { get; }
}

public abstract class BindableObject : INotifyPropertyChanged
{
    public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject),
        propertyChanged: (b, _, _) => b.OnBindingContextChangedInternal());

    readonly Dictionary<BindableProperty, object?> values = new();
    readonly Dictionary<BindableProperty, BindingBase> bindings = new();
    bool bindingContextSetExplicitly;

    public event PropertyChangedEventHandler? PropertyChanged;
    public event PropertyChangingEventHandler? PropertyChanging;
    public event EventHandler? BindingContextChanged;

    public IDispatcher Dispatcher => Microsoft.Maui.Dispatching.Dispatcher.GetForCurrentThread() ?? Microsoft.Maui.Dispatching.Dispatcher.Main;

    public object? BindingContext
    {
        get => GetValue(BindingContextProperty);
        set
        {
            bindingContextSetExplicitly = true;
            SetValue(BindingContextProperty, value);
        }
    }

    public object? GetValue(BindableProperty property)
    {
        if (values.TryGetValue(property, out var value))
        {
            return value;
        }

        if (property.DefaultValueCreator != null)
        {
            value = property.DefaultValueCreator(this);
            values[property] = value;
            return value;
        }

        return property.DefaultValue;
    }

    /// <summary>
    /// After GetValue has run a DefaultValueCreator and cached its result, this stub reports the
    /// property as set. MAUI's IsSet stays false for such created defaults.
    /// </summary>
    public bool IsSet(BindableProperty property) => values.ContainsKey(property);

    public void SetValue(BindableProperty property, object? value)
    {
        SetValueCore(property, value, fromBinding: false);
    }

    public void SetValue(BindablePropertyKey propertyKey, object? value) => SetValueCore(propertyKey.BindableProperty, value, false);

    internal void SetValueCore(BindableProperty property, object? value, bool fromBinding)
    {
        value = BindingConversion.ConvertTo(value, property.ReturnType);
        if (property.ValidateValue != null && !property.ValidateValue(this, value!))
        {
            throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
        }

        if (property.CoerceValue != null)
        {
            value = property.CoerceValue(this, value!);
        }

        var old = GetValue(property);
        if (!fromBinding && bindings.TryGetValue(property, out var binding) && binding.GetMode(property) is BindingMode.OneWay or BindingMode.OneTime)
        {
            RemoveBinding(property);
        }

        if (values.ContainsKey(property) && Equals(old, value))
        {
            return;
        }

        property.PropertyChanging?.Invoke(this, old!, value!);
        OnPropertyChanging(property.PropertyName);
        values[property] = value;
        RaiseChanged(property, old, value);
        if (!fromBinding && bindings.TryGetValue(property, out binding))
        {
            binding.PushToSource(this, property, value);
        }
    }

    void RaiseChanged(BindableProperty property, object? old, object? value)
    {
        if (Equals(old, value))
        {
            return;
        }

        OnPropertyChanged(property.PropertyName);
        property.PropertyChanged?.Invoke(this, old!, value!);
    }

    public void SetBinding(BindableProperty targetProperty, BindingBase binding)
    {
        RemoveBinding(targetProperty);
        if (binding.IsApplied)
        {
            binding = binding.Clone();
        }

        bindings[targetProperty] = binding;
        binding.Apply(this, targetProperty);
    }

    public void RemoveBinding(BindableProperty property)
    {
        if (bindings.Remove(property, out var binding))
        {
            binding.Unapply();
        }
    }

    internal BindingBase? GetBinding(BindableProperty property) => bindings.GetValueOrDefault(property);

    void OnBindingContextChangedInternal()
    {
        foreach (var (property, binding) in bindings.ToArray())
        {
            if (property != BindingContextProperty)
            {
                binding.Apply(this, property);
            }
        }

        OnBindingContextChanged();
    }

    protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

    public static void SetInheritedBindingContext(BindableObject bindable, object? value)
    {
        if (bindable.bindings.TryGetValue(BindingContextProperty, out var binding))
        {
            binding.Apply(bindable, BindingContextProperty);
            return;
        }

        if (bindable.bindingContextSetExplicitly)
        {
            return;
        }

        bindable.SetValueCore(BindingContextProperty, value, true);
    }

    protected void ApplyBindings() => OnBindingContextChangedInternal();

    internal void ApplyRelativeBindings()
    {
        foreach (var (property, binding) in bindings.ToArray())
        {
            if (binding is Binding { Source: RelativeBindingSource })
            {
                binding.Apply(this, property);
            }
        }
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected virtual void OnPropertyChanging([CallerMemberName] string? propertyName = null) =>
        PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

    protected void UnapplyBindings()
    {
        foreach (var binding in bindings.Values)
        {
            binding.Unapply();
        }
    }
}

public interface IValueConverter
{
    object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture);
    object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture);
}

public abstract class BindingBase
{
    BindableObject? target;
    BindableProperty? targetProperty;

    public BindingMode Mode { get; set; }
    public string? StringFormat { get; set; }
    public object? FallbackValue { get; set; }
    public object? TargetNullValue { get; set; }

    internal bool IsApplied => target != null;

    internal virtual BindingBase Clone()
    {
        var clone = (BindingBase)MemberwiseClone();
        clone.target = null;
        return clone;
    }

    internal BindingMode GetMode(BindableProperty property) => Mode == BindingMode.Default ? property.DefaultBindingMode : Mode;

    internal void Apply(BindableObject target, BindableProperty property)
    {
        Unapply();
        this.target = target;
        targetProperty = property;
        Subscribe(SourceFor(target), Refresh);
        Refresh();
    }

    internal void Unapply()
    {
        Unsubscribe();
        target = null;
    }

    protected virtual object? SourceFor(BindableObject target) => ContextOf(target);

    protected object? ContextOf(BindableObject target) =>
        targetProperty == BindableObject.BindingContextProperty ? (target as Element)?.Parent?.BindingContext : target.BindingContext;

    void Refresh()
    {
        if (target == null || targetProperty == null)
        {
            return;
        }

        var mode = GetMode(targetProperty);
        if (mode == BindingMode.OneWayToSource)
        {
            PushToSource(target, targetProperty, target.GetValue(targetProperty));
            return;
        }

        var source = SourceFor(target);
        if (!TryGetSourceValue(source, targetProperty.ReturnType, out var value))
        {
            value = FallbackValue ?? targetProperty.DefaultValue;
        }
        else
        {
            value ??= TargetNullValue;
            if (StringFormat != null && value != null)
            {
                value = string.Format(CultureInfo.CurrentCulture, StringFormat, value);
            }
        }

        target.SetValueCore(targetProperty, value, true);
    }

    internal void PushToSource(BindableObject target, BindableProperty property, object? value)
    {
        try
        {
            if (GetMode(property) is BindingMode.TwoWay or BindingMode.OneWayToSource)
            {
                SetSourceValue(SourceFor(target), value);
            }
        }
        catch (FormatException)
        {
        }
    }

    protected abstract void Subscribe(object? source, Action changed);
    protected abstract void Unsubscribe();
    protected abstract bool TryGetSourceValue(object? source, Type targetType, out object? value);
    protected abstract void SetSourceValue(object? source, object? value);
}

public sealed class Binding : BindingBase
{
    readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> subscriptions = new();

    public Binding()
    {
    }

    public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter? converter = null, object? converterParameter = null, string? stringFormat = null, object? source = null)
    {
        Path = path;
        Mode = mode;
        Converter = converter;
        ConverterParameter = converterParameter;
        StringFormat = stringFormat;
        Source = source;
    }

    public string Path { get; set; } = ".";
    public IValueConverter? Converter { get; set; }
    public object? ConverterParameter { get; set; }
    public object? Source { get; set; }

    public const string SelfPath = ".";

    internal override BindingBase Clone() =>
        new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source) { FallbackValue = FallbackValue, TargetNullValue = TargetNullValue };

    protected override object? SourceFor(BindableObject target) =>
        Source is RelativeBindingSource relative ? relative.Resolve(target) : Source ?? ContextOf(target);

    string[] Parts => string.IsNullOrWhiteSpace(Path) || Path.Trim() == "." ? [] : Path.Replace("[", ".[").Split('.', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    protected override void Subscribe(object? source, Action changed)
    {
        Unsubscribe();
        var current = source;
        foreach (var part in Parts)
        {
            if (current == null)
            {
                break;
            }

            if (current is INotifyPropertyChanged notifier)
            {
                var name = part.StartsWith('[') ? "Item" : part;
                PropertyChangedEventHandler handler = (_, e) =>
                {
                    if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || e.PropertyName.StartsWith("Item"))
                    {
                        Subscribe(source, changed);
                        RunOnTargetThread(changed);
                    }
                };
                notifier.PropertyChanged += handler;
                subscriptions.Add((notifier, handler));
            }

            current = PathValue.Get(current, part);
        }
    }

    static void RunOnTargetThread(Action action)
    {
        var dispatcher = Microsoft.Maui.Dispatching.Dispatcher.Main;
        if (dispatcher.IsDispatchRequired)
        {
            dispatcher.Dispatch(action);
        }
        else
        {
            action();
        }
    }

    protected override void Unsubscribe()
    {
        foreach (var (source, handler) in subscriptions)
        {
            source.PropertyChanged -= handler;
        }

        subscriptions.Clear();
    }

    protected override bool TryGetSourceValue(object? source, Type targetType, out object? value)
    {
        value = source;
        if (Source == null && source == null)
        {
            return false;
        }

        foreach (var part in Parts)
        {
            if (value == null)
            {
                return false;
            }

            if (!PathValue.TryGet(value, part, out value))
            {
                return false;
            }
        }

        if (Converter != null)
        {
            value = Converter.Convert(value, targetType, ConverterParameter, CultureInfo.CurrentUICulture);
        }

        return value != BindableProperty.UnsetValue;
    }

    protected override void SetSourceValue(object? source, object? value)
    {
        var parts = Parts;
        if (parts.Length == 0 || source == null)
        {
            return;
        }

        var owner = source;
        foreach (var part in parts[..^1])
        {
            owner = PathValue.Get(owner, part);
            if (owner == null)
            {
                return;
            }
        }

        var last = parts[^1];
        var property = owner.GetType().GetProperty(last, BindingFlags.Public | BindingFlags.Instance);
        if (property == null || !property.CanWrite)
        {
            return;
        }

        if (Converter != null)
        {
            value = Converter.ConvertBack(value, property.PropertyType, ConverterParameter, CultureInfo.CurrentUICulture);
        }

        property.SetValue(owner, BindingConversion.ConvertTo(value, property.PropertyType));
    }
}

public sealed class TypedBinding<TSource, TProperty> : BindingBase
{
    readonly Func<TSource, TProperty> getter;
    readonly Action<TSource, TProperty>? setter;
    INotifyPropertyChanged? subscribed;
    PropertyChangedEventHandler? handler;

    public TypedBinding(Func<TSource, TProperty> getter, Action<TSource, TProperty>? setter = null)
    {
        this.getter = getter;
        this.setter = setter;
    }

    public IValueConverter? Converter { get; set; }
    public object? ConverterParameter { get; set; }
    public object? Source { get; set; }

    internal override BindingBase Clone() =>
        new TypedBinding<TSource, TProperty>(getter, setter)
        {
            Mode = Mode, Converter = Converter, ConverterParameter = ConverterParameter, StringFormat = StringFormat, Source = Source,
            FallbackValue = FallbackValue, TargetNullValue = TargetNullValue,
        };

    protected override object? SourceFor(BindableObject target) => Source ?? target.BindingContext;

    /// <summary>
    /// Only the source object itself is watched, and any property it reports refreshes the binding.
    /// Nested objects that the getter reads are not watched, unlike MAUI's TypedBinding, which
    /// listens to the property paths it is given.
    /// </summary>
    protected override void Subscribe(object? source, Action changed)
    {
        Unsubscribe();
        if (source is INotifyPropertyChanged notifier)
        {
            handler = (_, _) => changed();
            notifier.PropertyChanged += handler;
            subscribed = notifier;
        }
    }

    protected override void Unsubscribe()
    {
        if (subscribed != null)
        {
            subscribed.PropertyChanged -= handler;
            subscribed = null;
        }
    }

    protected override bool TryGetSourceValue(object? source, Type targetType, out object? value)
    {
        value = null;
        if (source is not TSource typed)
        {
            return false;
        }

        try
        {
            value = getter(typed);
        }
        catch (NullReferenceException)
        {
            return false;
        }

        if (Converter != null)
        {
            value = Converter.Convert(value, targetType, ConverterParameter, CultureInfo.CurrentUICulture);
        }

        return true;
    }

    protected override void SetSourceValue(object? source, object? value)
    {
        if (source is TSource typed && setter != null)
        {
            if (Converter != null)
            {
                value = Converter.ConvertBack(value, typeof(TProperty), ConverterParameter, CultureInfo.CurrentUICulture);
            }

            setter(typed, (TProperty)BindingConversion.ConvertTo(value, typeof(TProperty))!);
        }
    }
}

public enum RelativeBindingSourceMode { TemplatedParent, Self, FindAncestor, FindAncestorBindingContext }

public sealed class RelativeBindingSource
{
    public RelativeBindingSource(RelativeBindingSourceMode mode, Type? ancestorType = null, int ancestorLevel = 1)
    {
        Mode = mode;
        AncestorType = ancestorType;
        AncestorLevel = ancestorLevel;
    }

    public RelativeBindingSourceMode Mode { get; }
    public Type? AncestorType { get; }
    public int AncestorLevel { get; }

    internal object? Resolve(BindableObject target)
    {
        if (Mode == RelativeBindingSourceMode.Self)
        {
            return target;
        }

        for (var element = (target as Element)?.Parent; element != null; element = element.Parent)
        {
            if (Mode == RelativeBindingSourceMode.FindAncestorBindingContext && AncestorType != null && AncestorType.IsInstanceOfType(element.BindingContext))
            {
                return element.BindingContext;
            }

            if (AncestorType == null || AncestorType.IsInstanceOfType(element))
            {
                return Mode == RelativeBindingSourceMode.FindAncestorBindingContext ? element.BindingContext : element;
            }
        }

        return null;
    }
}

static class PathValue
{
    internal static object? Get(object? owner, string part) => owner != null && TryGet(owner, part, out var value) ? value : null;

    internal static bool TryGet(object owner, string part, out object? value)
    {
        value = null;
        if (part.StartsWith('['))
        {
            var key = part.Trim('[', ']');
            if (owner is IList list && int.TryParse(key, out var index))
            {
                if (index < 0 || index >= list.Count)
                {
                    return false;
                }

                value = list[index];
                return true;
            }

            if (owner is IDictionary dictionary)
            {
                value = dictionary[key];
                return true;
            }

            var indexer = owner.GetType().GetProperties().FirstOrDefault(p => p.GetIndexParameters().Length == 1);
            if (indexer == null)
            {
                return false;
            }

            var parameterType = indexer.GetIndexParameters()[0].ParameterType;
            value = indexer.GetValue(owner, [BindingConversion.ConvertTo(key, parameterType)]);
            return true;
        }

        var property = owner.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
        if (property == null)
        {
            property = owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == part);
        }

        if (property != null && property.GetIndexParameters().Length == 0)
        {
            value = property.GetValue(owner);
            return true;
        }

        var field = owner.GetType().GetField(part, BindingFlags.Public | BindingFlags.Instance);
        if (field != null)
        {
            value = field.GetValue(owner);
            return true;
        }

        return false;
    }
}

public static class BindingConversion
{
    public static object? ConvertTo(object? value, Type type)
    {
        if (value == null || value == BindableProperty.UnsetValue)
        {
            return value == null && type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        }

        var target = Nullable.GetUnderlyingType(type) ?? type;
        if (target.IsInstanceOfType(value))
        {
            return value;
        }

        if (target == typeof(string))
        {
            return value is IFormattable formattable ? formattable.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
        }

        if (value is string text)
        {
            return Xaml.XamlValues.FromString(text, target);
        }

        var implicitOperator = target.GetMethods(BindingFlags.Public | BindingFlags.Static)
            .Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
            .FirstOrDefault(m => m.Name is "op_Implicit" or "op_Explicit" && m.ReturnType == target && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
        if (implicitOperator != null)
        {
            return implicitOperator.Invoke(null, [value]);
        }

        if (target.IsEnum)
        {
            return Enum.ToObject(target, value);
        }

        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
        {
            return System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        return value;
    }
}

public static class BindableObjectExtensions
{
    public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default,
        IValueConverter? converter = null, string? stringFormat = null) =>
        self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));

    public static void SetBinding<TSource, TProperty>(this BindableObject self, BindableProperty targetProperty, Func<TSource, TProperty> getter,
        BindingMode mode = BindingMode.Default, IValueConverter? converter = null, object? converterParameter = null, string? stringFormat = null,
        object? source = null, object? fallbackValue = null, object? targetNullValue = null) =>
        self.SetBinding(targetProperty, new TypedBinding<TSource, TProperty>(getter)
        {
            Mode = mode, Converter = converter, ConverterParameter = converterParameter, StringFormat = stringFormat, Source = source,
            FallbackValue = fallbackValue, TargetNullValue = targetNullValue,
        });
}
