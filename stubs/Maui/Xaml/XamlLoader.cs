// Stand-in for the MAUI XAML runtime: builds the element tree of a .xaml file by reflection, with its markup extensions and type conversions.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Xaml;

[Flags]
public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
public sealed class XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) : Attribute
{
    public XamlCompilationOptions XamlCompilationOptions { get; set; } = xamlCompilationOptions;
}

public sealed class XamlParseException(string message, Exception? innerException = null) : Exception(message, innerException);

public interface IMarkupExtension
{
    object? ProvideValue(IServiceProvider serviceProvider);
}

public interface IMarkupExtension<out T> : IMarkupExtension
{
    new T ProvideValue(IServiceProvider serviceProvider);
}

public interface IProvideValueTarget
{
    object? TargetObject { get; }
    object? TargetProperty { get; }
}

public static class Extensions
{
    public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
    {
        XamlLoader.Load(view!, xaml);
        return view;
    }

    static readonly Dictionary<Type, string> Registered = new();

    public static void RegisterXaml(Type type, string xaml)
    {
        lock (Registered)
        {
            Registered[type] = xaml;
        }
    }

    public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
    {
        string xaml;
        lock (Registered)
        {
            xaml = Registered.TryGetValue(callingType, out var text) ? text : throw new XamlParseException($"No XAML for {callingType.Name}");
        }

        XamlLoader.Load(view!, xaml);
        foreach (var field in callingType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
        {
            if (view is Element element && element.FindByName(field.Name) is { } named && field.FieldType.IsInstanceOfType(named))
            {
                field.SetValue(view, named);
            }
        }

        return view;
    }
}

public static class XamlLoader
{
    const string X = "http://schemas.microsoft.com/winfx/2009/xaml";
    const string X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
    static readonly string[] MauiNamespaces =
    [
        "Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui.Controls.Maps", "Microsoft.Maui.Controls.Xaml", "Microsoft.Maui.Graphics", "Microsoft.Maui",
    ];

    static readonly Dictionary<string, Type?> TypeCache = new();

    sealed class Context
    {
        public required object Root { get; init; }
        public required INameScope NameScope { get; init; }
        public List<object> Ancestors { get; init; } = new();
        public List<Action> Fixups { get; } = new();
    }

    public static void Load(object root, string xaml)
    {
        var document = XDocument.Parse(xaml);
        var scope = new NameScope();
        if (root is Element element)
        {
            element.NameScope = scope;
        }

        var context = new Context { Root = root, NameScope = scope };
        try
        {
            Apply(root, document.Root!, context);
        }
        catch (Exception ex) when (ex is not XamlParseException)
        {
            throw new XamlParseException($"{root.GetType().Name}.xaml: {ex.Message}", ex);
        }

        foreach (var fixup in context.Fixups)
        {
            fixup();
        }
    }

    static void Apply(object target, XElement element, Context context)
    {
        context.Ancestors.Add(target);
        try
        {
            var style = element.Attribute("Style");
            if (target is NavigableElement navigable && style == null && FindResource(target.GetType().FullName!, context) is Style implicitStyle)
            {
                navigable.Style = implicitStyle;
            }

            foreach (var attribute in element.Attributes())
            {
                if (attribute.IsNamespaceDeclaration || IsIgnorable(attribute.Name.NamespaceName))
                {
                    continue;
                }

                if (attribute.Name.NamespaceName is X or X2006)
                {
                    if (attribute.Name.LocalName == "Name")
                    {
                        context.NameScope.RegisterName(attribute.Value, target);
                        if (target is Element named)
                        {
                            named.StyleId ??= attribute.Value;
                        }
                    }

                    continue;
                }

                SetMember(target, attribute.Name, attribute.Value, element, context);
            }

            var content = new List<object?>();
            foreach (var child in element.Elements())
            {
                if (IsIgnorable(child.Name.NamespaceName) || child.Name.NamespaceName is X or X2006 && child.Name.LocalName == "Arguments")
                {
                    continue;
                }

                if (child.Name.LocalName.Contains('.'))
                {
                    SetPropertyElement(target, child, context);
                }
                else
                {
                    content.Add(Create(child, context));
                }
            }

            if (content.Count == 0 && !element.HasElements && !string.IsNullOrWhiteSpace(element.Value) && ContentProperty(target.GetType()) is { } textProperty)
            {
                SetValue(target, textProperty, element.Value.Trim(), context);
            }
            else if (content.Count > 0)
            {
                AddContent(target, content, element, context);
            }
        }
        finally
        {
            context.Ancestors.RemoveAt(context.Ancestors.Count - 1);
        }
    }

    static bool IsIgnorable(string ns) =>
        ns.StartsWith("http://schemas.openxmlformats.org/markup-compatibility", StringComparison.Ordinal) || ns.StartsWith("http://schemas.microsoft.com/expression/blend", StringComparison.Ordinal) ||
        ns.StartsWith("http://xamarin.com/schemas/2014/forms/design", StringComparison.Ordinal);

    static void AddContent(object target, List<object?> content, XElement element, Context context)
    {
        if (target is ResourceDictionary dictionary)
        {
            var children = element.Elements().Where(e => !e.Name.LocalName.Contains('.')).ToList();
            for (var i = 0; i < content.Count; i++)
            {
                AddResource(dictionary, children[i], content[i]);
            }

            return;
        }

        var property = ContentProperty(target.GetType());
        if (property == null)
        {
            if (target is IList list)
            {
                content.ForEach(c => list.Add(c));
                return;
            }

            throw new XamlParseException($"{target.GetType().Name} has no content property.");
        }

        var clr = FindProperty(target.GetType(), property);
        var current = clr?.GetValue(target);
        if (current is IList currentList && !(content.Count == 1 && clr!.PropertyType.IsInstanceOfType(content[0]) && clr.CanWrite))
        {
            content.ForEach(c => currentList.Add(c));
        }
        else if (current != null && !(content.Count == 1 && clr!.CanWrite) && AddMethod(current.GetType()) is { } add)
        {
            content.ForEach(c => add.Invoke(current, [c]));
        }
        else
        {
            SetValue(target, property, content[0], context);
        }
    }

    static MethodInfo? AddMethod(Type type) => type.GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);

    static void AddResource(ResourceDictionary dictionary, XElement element, object? value)
    {
        var key = (string?)element.Attribute(XName.Get("Key", X)) ?? (string?)element.Attribute(XName.Get("Key", X2006));
        switch (value)
        {
            case ResourceDictionary merged when key == null:
                dictionary.MergedDictionaries.Add(merged);
                break;
            case Style style when key == null:
                dictionary.Add(style);
                break;
            default:
                dictionary[key ?? throw new XamlParseException($"Resources need an x:Key ({element.Name.LocalName}).")] = value!;
                break;
        }
    }

    static string? ContentProperty(Type type) => type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

    static object? Create(XElement element, Context context)
    {
        if (element.Name.NamespaceName is X or X2006)
        {
            var text = element.Value.Trim();
            return element.Name.LocalName switch
            {
                "String" => text,
                "Double" => double.Parse(text, CultureInfo.InvariantCulture),
                "Single" => float.Parse(text, CultureInfo.InvariantCulture),
                "Int32" => int.Parse(text, CultureInfo.InvariantCulture),
                "Int64" => long.Parse(text, CultureInfo.InvariantCulture),
                "Boolean" => bool.Parse(text),
                "TimeSpan" => TimeSpan.Parse(text, CultureInfo.InvariantCulture),
                "Null" => null,
                "Array" => element.Elements().Select(e => Create(e, context)).ToArray(),
                _ => text,
            };
        }

        var type = ResolveType(element.Name) ?? throw new XamlParseException($"Type {element.Name.LocalName} not found in {element.Name.NamespaceName}");
        if (type == typeof(DataTemplate) || type == typeof(ControlTemplate))
        {
            return CreateTemplate(type, element, context);
        }

        if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(Color))
        {
            return XamlValues.FromString(element.Value.Trim(), type);
        }

        if (type.IsGenericTypeDefinition)
        {
            var arguments = ((string?)element.Attribute(XName.Get("TypeArguments", X)) ?? "x:Object").Split(',').Select(a => ResolveTypeName(a.Trim(), element)!).ToArray();
            type = type.MakeGenericType(arguments);
        }

        if (type.IsGenericType && type.GetGenericTypeDefinition() is var definition && (definition == typeof(OnPlatform<>) || definition == typeof(OnIdiom<>)))
        {
            return ChooseOn(type.GetGenericArguments()[0], element, context);
        }

        object instance;
        var argumentsElement = element.Element(XName.Get("Arguments", X));
        if (argumentsElement != null)
        {
            var values = argumentsElement.Elements().Select(e => Create(e, context)).ToArray();
            instance = Activator.CreateInstance(type, values)!;
        }
        else if (type == typeof(Style) || type == typeof(Trigger) || type == typeof(DataTrigger))
        {
            instance = Activator.CreateInstance(type, ResolveTypeName((string)element.Attribute("TargetType")!, element))!;
        }
        else
        {
            instance = Activator.CreateInstance(type, nonPublic: true) ?? throw new XamlParseException($"Cannot create {type.Name}");
        }

        if (instance is Setter setter)
        {
            ApplySetter(setter, element, context);
            return setter;
        }

        Apply(instance, element, context);
        return instance;
    }

    static object? ChooseOn(Type valueType, XElement element, Context context)
    {
        string? value = null;
        foreach (var on in element.Elements().Where(e => e.Name.LocalName == "On"))
        {
            var platforms = ((string?)on.Attribute("Platform") ?? string.Empty).Split(',', StringSplitOptions.TrimEntries);
            if (platforms.Contains(Device.iOS) || platforms.Contains("Phone"))
            {
                value = (string?)on.Attribute("Value");
                if (value == null && on.Elements().FirstOrDefault() is { } child)
                {
                    return Create(child, context);
                }
            }
        }

        value ??= (string?)element.Attribute("Default") ?? (string?)element.Attribute("iOS") ?? (string?)element.Attribute("Phone");
        return value == null ? null : Convert(value, valueType, null, context);
    }

    static object CreateTemplate(Type type, XElement element, Context context)
    {
        var template = (ElementTemplate)Activator.CreateInstance(type)!;
        var child = element.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains('.'));
        if (child != null)
        {
            var ancestors = context.Ancestors.ToList();
            template.LoadTemplateFunc = () =>
            {
                var scope = new NameScope();
                var templateContext = new Context { Root = context.Root, NameScope = scope, Ancestors = ancestors.ToList() };
                var content = Create(child, templateContext)!;
                if (content is Element templated)
                {
                    templated.NameScope = scope;
                }

                foreach (var fixup in templateContext.Fixups)
                {
                    fixup();
                }

                return content;
            };
        }

        return template;
    }

    static void ApplySetter(Setter setter, XElement element, Context context)
    {
        var targetType = context.Ancestors.OfType<Style>().LastOrDefault()?.TargetType ??
            context.Ancestors.OfType<TriggerBase>().LastOrDefault()?.TargetType ??
            context.Ancestors.OfType<VisualState>().LastOrDefault()?.TargetType ?? typeof(VisualElement);
        setter.TargetName = (string?)element.Attribute("TargetName");
        if (setter.TargetName != null && context.NameScope.FindByName(setter.TargetName) is { } named)
        {
            targetType = named.GetType();
        }

        var propertyName = (string)element.Attribute("Property")!;
        setter.Property = propertyName.Contains('.')
            ? FindBindableProperty(ResolveTypeName(propertyName[..propertyName.LastIndexOf('.')], element)!, propertyName[(propertyName.LastIndexOf('.') + 1)..])
            : FindBindableProperty(targetType, propertyName);
        if (setter.Property == null)
        {
            throw new XamlParseException($"No bindable property {propertyName} on {targetType.Name}");
        }

        var value = element.Attribute("Value");
        if (value != null)
        {
            var converted = value.Value.StartsWith('{') && !value.Value.StartsWith("{}") ? ProvideMarkup(value.Value, setter, element, context) : value.Value;
            setter.Value = converted is string text ? Convert(text, setter.Property.ReturnType, null, context) : converted;
        }
        else
        {
            var child = element.Elements().FirstOrDefault(e => !e.Name.LocalName.Contains('.')) ?? element.Elements().FirstOrDefault()?.Elements().FirstOrDefault();
            setter.Value = child == null ? null : Create(child, context);
        }
    }

    static void SetPropertyElement(object target, XElement element, Context context)
    {
        var name = element.Name.LocalName;
        var ownerName = name[..name.LastIndexOf('.')];
        var propertyName = name[(name.LastIndexOf('.') + 1)..];
        var ownerType = ResolveType(XName.Get(ownerName, element.Name.NamespaceName));
        var values = element.Elements().Select(e => Create(e, context)).ToList();
        if (ownerType != null && !ownerType.IsInstanceOfType(target) && FindBindableProperty(ownerType, propertyName) is { } attached)
        {
            var current = target is BindableObject bindable ? bindable.GetValue(attached) : null;
            if (current is IList list && !(values.Count == 1 && attached.ReturnType.IsInstanceOfType(values[0]) && values[0] is not IList))
            {
                values.ForEach(v => list.Add(v));
            }
            else
            {
                ((BindableObject)target).SetValue(attached, values.FirstOrDefault());
            }

            return;
        }

        var clr = FindProperty(target.GetType(), propertyName);
        var existing = clr?.CanRead == true ? clr.GetValue(target) : null;
        if (existing is ResourceDictionary dictionary && !(values.Count == 1 && values[0] is ResourceDictionary))
        {
            var children = element.Elements().ToList();
            for (var i = 0; i < values.Count; i++)
            {
                AddResource(dictionary, children[i], values[i]);
            }

            return;
        }

        if (existing is IList existingList && !(values.Count == 1 && clr!.PropertyType.IsInstanceOfType(values[0]) && clr.CanWrite && values[0] is not Element))
        {
            values.ForEach(v => existingList.Add(v));
            return;
        }

        if (existing != null && values.Count > 0 && !(values.Count == 1 && clr!.CanWrite && clr.PropertyType.IsInstanceOfType(values[0])) && AddMethod(existing.GetType()) is { } add)
        {
            values.ForEach(v => add.Invoke(existing, [v]));
            return;
        }

        SetValue(target, propertyName, values.Count == 0 ? element.Value.Trim() : values[0], context);
    }

    static void SetMember(object target, XName name, string value, XElement element, Context context)
    {
        var local = name.LocalName;
        if (local.Contains('.'))
        {
            var ownerType = ResolveType(XName.Get(local[..local.LastIndexOf('.')], name.NamespaceName.Length == 0 ? element.GetDefaultNamespace().NamespaceName : name.NamespaceName));
            var property = ownerType == null ? null : FindBindableProperty(ownerType, local[(local.LastIndexOf('.') + 1)..]);
            if (property == null)
            {
                throw new XamlParseException($"Attached property {local} not found");
            }

            SetBindable((BindableObject)target, property, value, element, context);
            return;
        }

        var eventInfo = target.GetType().GetEvent(local);
        if (eventInfo != null)
        {
            var method = FindMethod(context.Root.GetType(), value) ?? throw new XamlParseException($"Handler {value} not found on {context.Root.GetType().Name}");
            eventInfo.AddEventHandler(target, method.IsStatic ? method.CreateDelegate(eventInfo.EventHandlerType!) : method.CreateDelegate(eventInfo.EventHandlerType!, context.Root));
            return;
        }

        if (target is BindableObject bindable && FindBindableProperty(target.GetType(), local) is { } bindableProperty && FindProperty(target.GetType(), local) is var clr &&
            (clr == null || clr.DeclaringType!.IsAssignableFrom(bindableProperty.DeclaringType) || bindableProperty.DeclaringType.IsAssignableFrom(clr.DeclaringType!)))
        {
            SetBindable(bindable, bindableProperty, value, element, context);
            return;
        }

        if (value.StartsWith('{') && !value.StartsWith("{}"))
        {
            var provided = ProvideMarkup(value, target, element, context);
            if (provided is DeferredReference reference)
            {
                context.Fixups.Add(() => SetValue(target, local, context.NameScope.FindByName(reference.Name), context));
            }
            else if (provided is not BindingBase)
            {
                SetValue(target, local, provided, context);
            }

            return;
        }

        SetValue(target, local, value.StartsWith("{}") ? value[2..] : value, context);
    }

    static void SetBindable(BindableObject target, BindableProperty property, string value, XElement element, Context context)
    {
        if (!value.StartsWith('{') || value.StartsWith("{}"))
        {
            target.SetValue(property, Convert(value.StartsWith("{}") ? value[2..] : value, property.ReturnType, FindProperty(target.GetType(), property.PropertyName), context));
            return;
        }

        var provided = ProvideMarkup(value, target, element, context);
        switch (provided)
        {
            case BindingBase binding:
                target.SetBinding(property, binding);
                break;
            case DeferredReference reference:
                context.Fixups.Add(() => target.SetValue(property, context.NameScope.FindByName(reference.Name)));
                break;
            case DynamicResourceReference dynamic:
                var found = FindResource(dynamic.Key, context);
                if (found != null)
                {
                    target.SetValue(property, found);
                }

                ResourceDictionary.ValueChanged += (dictionary, key) =>
                {
                    if (key == dynamic.Key && target is Element element && element.TryFindResource(key, out var value))
                    {
                        target.SetValue(property, value);
                    }
                };
                break;
            case string text when property.ReturnType != typeof(string) && property.ReturnType != typeof(object):
                target.SetValue(property, Convert(text, property.ReturnType, null, context));
                break;
            default:
                target.SetValue(property, provided);
                break;
        }
    }

    static void SetValue(object target, string propertyName, object? value, Context context)
    {
        if (target is BindableObject bindable && FindBindableProperty(target.GetType(), propertyName) is { } property)
        {
            bindable.SetValue(property, value is string text ? Convert(text, property.ReturnType, FindProperty(target.GetType(), propertyName), context) : value);
            return;
        }

        var clr = FindProperty(target.GetType(), propertyName) ?? throw new XamlParseException($"Property {propertyName} not found on {target.GetType().Name}");
        var converted = value is string s ? Convert(s, clr.PropertyType, clr, context) : BindingConversion.ConvertTo(value, clr.PropertyType);
        if (clr.CanWrite)
        {
            clr.SetValue(target, converted);
        }
        else if (clr.GetValue(target) is IList list && converted is IEnumerable items)
        {
            foreach (var item in items)
            {
                list.Add(item);
            }
        }
    }

    static object? Convert(string text, Type type, PropertyInfo? property, Context context)
    {
        if (property?.GetCustomAttribute<TypeConverterAttribute>() is { } attribute &&
            Activator.CreateInstance(Type.GetType(attribute.ConverterTypeName) ?? FindLoadedType(attribute.ConverterTypeName.Split(',')[0])!) is TypeConverter converter)
        {
            return converter.ConvertFromInvariantString(text);
        }

        if (type == typeof(Type))
        {
            return ResolveTypeName(text, null);
        }

        if (type == typeof(BindableProperty))
        {
            return null;
        }

        return XamlValues.FromString(text, type);
    }

    static object? FindResource(string key, Context context)
    {
        for (var i = context.Ancestors.Count - 1; i >= 0; i--)
        {
            var dictionary = context.Ancestors[i] switch
            {
                ResourceDictionary d => d,
                IResourcesProvider { IsResourcesCreated: true } provider => provider.Resources,
                _ => null,
            };
            if (dictionary != null && dictionary.TryGetValue(key, out var value))
            {
                return value;
            }
        }

        if (context.Root is Element root && root.TryFindResource(key, out var found))
        {
            return found;
        }

        return Application.Current?.Resources.TryGetValue(key, out var application) == true ? application : null;
    }

    sealed record DeferredReference(string Name);

    sealed class ValueTargetProvider(object target) : IServiceProvider, IProvideValueTarget
    {
        public object? TargetObject { get; } = target;
        public object? TargetProperty => null;

        public object? GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
    }

    static object? ProvideMarkup(string text, object target, XElement element, Context context)
    {
        var (name, positional, named) = ParseMarkup(text);
        object? Value(string raw) => raw.StartsWith('{') ? ProvideMarkup(raw, target, element, context) : raw;
        string? Arg(string key) => named.TryGetValue(key, out var v) ? v : null;
        var localName = name.Contains(':') ? name[(name.IndexOf(':') + 1)..] : name;
        var prefix = name.Contains(':') ? name[..name.IndexOf(':')] : string.Empty;
        var isX = prefix.Length > 0 && element.GetNamespaceOfPrefix(prefix)?.NamespaceName is X or X2006;
        switch (isX ? "x:" + localName : prefix.Length == 0 ? localName : "custom")
        {
            case "Binding" or "TemplateBinding":
                var binding = new Binding(positional.FirstOrDefault() ?? Arg("Path") ?? ".");
                if (Arg("Mode") is { } mode)
                {
                    binding.Mode = Enum.Parse<BindingMode>(mode);
                }

                if (Arg("Converter") is { } converter)
                {
                    binding.Converter = (IValueConverter?)Value(converter);
                }

                if (Arg("ConverterParameter") is { } parameter)
                {
                    binding.ConverterParameter = Value(parameter);
                }

                binding.StringFormat = Arg("StringFormat");
                if (Arg("Source") is { } source)
                {
                    var resolved = Value(source);
                    if (resolved is DeferredReference reference)
                    {
                        context.Fixups.Add(() =>
                        {
                            binding.Source = context.NameScope.FindByName(reference.Name);
                            if (target is BindableObject bindable)
                            {
                                foreach (var field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                                    .Where(f => f.FieldType == typeof(BindableProperty)))
                                {
                                    if (bindable.GetBinding((BindableProperty)field.GetValue(null)!) is { } applied)
                                    {
                                        bindable.SetBinding((BindableProperty)field.GetValue(null)!, applied);
                                    }
                                }
                            }
                        });
                    }
                    else
                    {
                        binding.Source = resolved;
                    }
                }

                if (Arg("FallbackValue") is { } fallback)
                {
                    binding.FallbackValue = Value(fallback);
                }

                if (Arg("TargetNullValue") is { } nullValue)
                {
                    binding.TargetNullValue = Value(nullValue);
                }

                return binding;
            case "DynamicResource":
                return new DynamicResourceReference(positional.FirstOrDefault() ?? Arg("Key")!);
            case "StaticResource":
                var key = positional.FirstOrDefault() ?? Arg("Key")!;
                return FindResource(key, context) ?? throw new XamlParseException($"StaticResource not found for key {key}");
            case "x:Static":
                var member = positional.FirstOrDefault() ?? Arg("Member")!;
                var type = ResolveTypeName(member[..member.LastIndexOf('.')], element) ?? throw new XamlParseException($"Type not found for {member}");
                var memberName = member[(member.LastIndexOf('.') + 1)..];
                var staticMember = type.GetMember(memberName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy).FirstOrDefault();
                return staticMember switch
                {
                    FieldInfo field => field.GetValue(null),
                    PropertyInfo property => property.GetValue(null),
                    _ => throw new XamlParseException($"Static member {member} not found"),
                };
            case "x:Type":
                return ResolveTypeName(positional.FirstOrDefault() ?? Arg("TypeName")!, element);
            case "x:Null":
                return null;
            case "x:Reference":
                var referenceName = positional.FirstOrDefault() ?? Arg("Name")!;
                return context.NameScope.FindByName(referenceName) ?? (object)new DeferredReference(referenceName);
            case "AppThemeBinding":
                var theme = Application.Current?.RequestedTheme == ApplicationModel.AppTheme.Dark ? "Dark" : "Light";
                return Value(Arg(theme) ?? Arg("Default") ?? Arg("Light")!);
            case "OnPlatform":
                return Value(Arg(Device.iOS) ?? Arg("Default") ?? positional.FirstOrDefault() ?? string.Empty);
            case "OnIdiom":
                return Value(Arg("Phone") ?? Arg("Default") ?? positional.FirstOrDefault() ?? string.Empty);
            case "RelativeSource":
                var relativeMode = positional.FirstOrDefault() ?? Arg("Mode") ?? "FindAncestor";
                var ancestorType = Arg("AncestorType") is { } ancestor ? Value(ancestor) as Type : null;
                return relativeMode == "Self"
                    ? RelativeBindingSource.Self
                    : new RelativeBindingSource(Enum.Parse<RelativeBindingSourceMode>(relativeMode), ancestorType);
            default:
                var extensionType = ResolveType(XName.Get(localName + "Extension", NamespaceOf(prefix, element))) ?? ResolveType(XName.Get(localName, NamespaceOf(prefix, element))) ??
                    throw new XamlParseException($"Markup extension {name} not found");
                var extension = Activator.CreateInstance(extensionType)!;
                if (positional.Count > 0)
                {
                    var contentName = ContentProperty(extensionType) ?? extensionType.GetProperties().First(p => p.CanWrite).Name;
                    SetValue(extension, contentName, Value(positional[0]), context);
                }

                foreach (var (argumentName, raw) in named)
                {
                    SetValue(extension, argumentName, Value(raw), context);
                }

                return extension is IMarkupExtension markup ? markup.ProvideValue(new ValueTargetProvider(target)) : extension;
        }
    }

    static string NamespaceOf(string prefix, XElement element) =>
        prefix.Length == 0 ? element.GetDefaultNamespace().NamespaceName : element.GetNamespaceOfPrefix(prefix)?.NamespaceName ?? string.Empty;

    static (string Name, List<string> Positional, Dictionary<string, string> Named) ParseMarkup(string text)
    {
        var inner = text.Trim()[1..^1].Trim();
        var space = inner.IndexOfAny([' ', ',']);
        var name = space < 0 ? inner : inner[..space];
        var rest = space < 0 ? string.Empty : inner[space..].Trim().TrimStart(',');
        var positional = new List<string>();
        var named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var part in SplitTopLevel(rest))
        {
            var equals = IndexOfTopLevel(part, '=');
            if (equals > 0)
            {
                named[part[..equals].Trim()] = Unquote(part[(equals + 1)..].Trim());
            }
            else if (part.Trim().Length > 0)
            {
                positional.Add(Unquote(part.Trim()));
            }
        }

        return (name, positional, named);
    }

    static string Unquote(string value) => value.Length >= 2 && value[0] == '\'' && value[^1] == '\'' ? value[1..^1] : value;

    static int IndexOfTopLevel(string text, char c)
    {
        var depth = 0;
        var quoted = false;
        for (var i = 0; i < text.Length; i++)
        {
            switch (text[i])
            {
                case '\'':
                    quoted = !quoted;
                    break;
                case '{' when !quoted:
                    depth++;
                    break;
                case '}' when !quoted:
                    depth--;
                    break;
                default:
                    if (text[i] == c && depth == 0 && !quoted)
                    {
                        return i;
                    }

                    break;
            }
        }

        return -1;
    }

    static IEnumerable<string> SplitTopLevel(string text)
    {
        while (text.Length > 0)
        {
            var comma = IndexOfTopLevel(text, ',');
            if (comma < 0)
            {
                yield return text;
                yield break;
            }

            yield return text[..comma];
            text = text[(comma + 1)..];
        }
    }

    static MethodInfo? FindMethod(Type type, string name)
    {
        for (var current = type; current != null; current = current.BaseType)
        {
            var method = current.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (method != null)
            {
                return method;
            }
        }

        return null;
    }

    internal static PropertyInfo? FindProperty(Type type, string name)
    {
        for (var current = type; current != null; current = current.BaseType)
        {
            var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (property != null)
            {
                return property;
            }
        }

        return null;
    }

    internal static BindableProperty? FindBindableProperty(Type type, string name) =>
        type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;

    static Type? ResolveTypeName(string name, XElement? element)
    {
        if (name.Contains(':'))
        {
            var prefix = name[..name.IndexOf(':')];
            var local = name[(name.IndexOf(':') + 1)..];
            var ns = element?.GetNamespaceOfPrefix(prefix)?.NamespaceName ?? string.Empty;
            if (ns is X or X2006)
            {
                return local switch
                {
                    "String" => typeof(string),
                    "Double" => typeof(double),
                    "Int32" => typeof(int),
                    "Boolean" => typeof(bool),
                    "Single" => typeof(float),
                    _ => typeof(object),
                };
            }

            return ResolveType(XName.Get(local, ns));
        }

        return ResolveType(XName.Get(name, element?.GetDefaultNamespace().NamespaceName ?? "http://schemas.microsoft.com/dotnet/2021/maui"));
    }

    static Type? ResolveType(XName name)
    {
        var key = name.ToString();
        lock (TypeCache)
        {
            if (TypeCache.TryGetValue(key, out var cached))
            {
                return cached;
            }
        }

        var ns = name.NamespaceName;
        IEnumerable<string> candidates = ns.StartsWith("clr-namespace:", StringComparison.Ordinal)
            ? [ns["clr-namespace:".Length..].Split(';')[0]]
            : ns.StartsWith("using:", StringComparison.Ordinal) ? [ns["using:".Length..]] : MauiNamespaces;
        Type? type = null;
        foreach (var candidate in candidates)
        {
            type = FindLoadedType(candidate + "." + name.LocalName) ?? FindLoadedType(candidate + "." + name.LocalName + "`1");
            if (type != null)
            {
                break;
            }
        }

        lock (TypeCache)
        {
            TypeCache[key] = type;
        }

        return type;
    }

    static Type? FindLoadedType(string fullName)
    {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            var type = assembly.GetType(fullName);
            if (type != null)
            {
                return type;
            }
        }

        return null;
    }
}

public static class XamlValues
{
    public static object? FromString(string text, Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(string) || type == typeof(object))
        {
            return text;
        }

        if (type.GetCustomAttribute<TypeConverterAttribute>() is { } attribute && Type.GetType(attribute.ConverterTypeName) is { } converterType &&
            Activator.CreateInstance(converterType) is TypeConverter converter && converter.CanConvertFrom(typeof(string)))
        {
            return converter.ConvertFromInvariantString(text);
        }

        if (type.IsEnum)
        {
            return Enum.Parse(type, text.Replace('|', ','), true);
        }

        if (type == typeof(bool))
        {
            return bool.Parse(text);
        }

        if (type.IsPrimitive || type == typeof(decimal))
        {
            return System.Convert.ChangeType(text.Trim().TrimEnd('f', 'F', 'd', 'D'), type, CultureInfo.InvariantCulture);
        }

        if (type == typeof(Color))
        {
            return ParseColor(text);
        }

        if (type == typeof(Brush) || type == typeof(SolidColorBrush))
        {
            return new SolidColorBrush(ParseColor(text));
        }

        if (type == typeof(Thickness))
        {
            return Thickness.Parse(text);
        }

        if (type == typeof(CornerRadius))
        {
            var parts = Doubles(text);
            return parts.Length == 1 ? new CornerRadius(parts[0]) : new CornerRadius(parts[0], parts[1], parts[2], parts[3]);
        }

        if (type == typeof(GridLength))
        {
            return GridLength.Parse(text);
        }

        if (type == typeof(LayoutOptions))
        {
            return LayoutOptions.Parse(text);
        }

        if (type == typeof(Keyboard))
        {
            return Keyboard.Parse(text);
        }

        if (type == typeof(Rect))
        {
            var parts = Doubles(text);
            return new Rect(parts[0], parts[1], parts[2], parts[3]);
        }

        if (type == typeof(Point))
        {
            var parts = Doubles(text);
            return new Point(parts[0], parts[1]);
        }

        if (type == typeof(Size))
        {
            var parts = Doubles(text);
            return new Size(parts[0], parts.Length > 1 ? parts[1] : parts[0]);
        }

        if (type == typeof(TimeSpan))
        {
            return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
        }

        if (type == typeof(DateTime))
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        if (type == typeof(Uri))
        {
            return new Uri(text, UriKind.RelativeOrAbsolute);
        }

        if (type == typeof(FontAttributes))
        {
            return Enum.Parse<FontAttributes>(text.Replace('|', ','), true);
        }

        if (type == typeof(DoubleCollection))
        {
            var collection = new DoubleCollection();
            foreach (var value in Doubles(text))
            {
                collection.Add(value);
            }

            return collection;
        }

        if (typeof(Shape).IsAssignableFrom(type) || text.StartsWith("RoundRectangle", StringComparison.Ordinal) || text is "Rectangle" or "Ellipse")
        {
            var words = text.Split(' ', 2);
            if (words[0] == "RoundRectangle")
            {
                return new RoundRectangle { CornerRadius = words.Length > 1 ? (CornerRadius)FromString(words[1], typeof(CornerRadius))! : new CornerRadius(0) };
            }

            return words[0] == "Ellipse" ? new Ellipse() : new Microsoft.Maui.Controls.Shapes.Rectangle();
        }

        var implicitOperator = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType == typeof(string));
        if (implicitOperator != null)
        {
            return implicitOperator.Invoke(null, [text]);
        }

        var parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, [typeof(string)]);
        if (parse != null)
        {
            return parse.Invoke(null, [text]);
        }

        if (type == typeof(double?) || type == typeof(ImageSource))
        {
            return (ImageSource)text;
        }

        throw new XamlParseException($"Cannot convert '{text}' to {type.Name}");
    }

    static double[] Doubles(string text) =>
        text.Split([',', ' '], StringSplitOptions.RemoveEmptyEntries).Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();

    static Color ParseColor(string text)
    {
        text = text.Trim();
        var named = typeof(Colors).GetField(text, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
        if (named != null)
        {
            return (Color)named.GetValue(null)!;
        }

        return Color.FromArgb(text);
    }
}
