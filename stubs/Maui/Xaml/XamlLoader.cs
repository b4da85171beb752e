// Stand-in for the MAUI XAML runtime: builds the element tree of a .xaml file by reflection, with its markup extensions and type conversions.
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.Maui.Controls.Xaml;

/// <summary>
/// Inflates XAML at run time by reflection: each element becomes an instance, attributes become
/// property sets, bindings or event hookups, and named elements go into a name scope; nothing is
/// compiled ahead of time.
/// </summary>
[Flags]
public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
public sealed class XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) : Attribute
{
    public XamlCompilationOptions XamlCompilationOptions { get; set; } = xamlCompilationOptions;
}

public sealed class XamlParseException(string message, Exception? innerException = null) : Exception(message, innerException);

public static class Extensions
{
    static readonly ConcurrentDictionary<Type, string> Registered = new();

    public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
    {
        XamlLoader.Load(view!, xaml);
        return view;
    }

    public static void RegisterXaml(Type type, string xaml) => Registered[type] = xaml;

    /// <summary>
    /// XAML text comes from RegisterXaml rather than an embedded resource, and a type with none
    /// registered throws XamlParseException; afterwards each declared non-public instance field
    /// whose name matches a named element of a fitting type is filled from the name scope.
    /// </summary>
    public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
    {
        XamlLoader.Load(view!, Registered.TryGetValue(callingType, out var xaml) ? xaml : throw new XamlParseException($"No XAML for {callingType.Name}"));
        foreach (var field in callingType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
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

    static readonly ConcurrentDictionary<string, Type?> TypeCache = new();

    sealed record Context(object Root, INameScope NameScope);

    public static void Load(object root, string xaml)
    {
        var scope = new NameScope();
        if (root is Element element)
        {
            element.NameScope = scope;
        }

        try
        {
            Apply(root, XDocument.Parse(xaml).Root!, new Context(root, scope));
        }
        catch (Exception ex) when (ex is not XamlParseException)
        {
            // Unlike MAUI's exception, the message carries the root type name but no line or
            // position.
            throw new XamlParseException($"{root.GetType().Name}.xaml: {ex.Message}", ex);
        }
    }

    static void Apply(object target, XElement element, Context context)
    {
        foreach (var attribute in element.Attributes())
        {
            if (attribute.Name == XName.Get("Name", X))
            {
                context.NameScope.RegisterName(attribute.Value, target);
                if (target is Element named)
                {
                    named.StyleId ??= attribute.Value;
                }
            }
            else if (!attribute.IsNamespaceDeclaration && attribute.Name.NamespaceName != X)
            {
                SetMember(target, attribute.Name.LocalName, attribute.Value, element, context);
            }
        }

        var content = new List<object?>();
        foreach (var child in element.Elements())
        {
            var name = child.Name.LocalName;
            var dot = name.LastIndexOf('.');
            if (dot < 0)
            {
                content.Add(Create(child, context));
                continue;
            }

            var owner = ResolveType(child.Name.NamespaceName, name[..dot])!;
            var values = child.Elements().Select(e => Create(e, context)).ToList();
            if (owner.IsInstanceOfType(target))
            {
                SetContent(target, name[(dot + 1)..], values);
            }
            else
            {
                ((BindableObject)target).SetValue(FindBindableProperty(owner, name[(dot + 1)..])!, values[0]);
            }
        }

        if (target is ResourceDictionary dictionary)
        {
            foreach (var (child, value) in element.Elements().Zip(content))
            {
                dictionary[(string)child.Attribute(XName.Get("Key", X))!] = value!;
            }
        }
        else if (content.Count > 0)
        {
            SetContent(target, target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true)!.Name, content);
        }
    }

    static object? Create(XElement element, Context context)
    {
        // Any element in the x namespace yields its trimmed text as a string, so x:Double or
        // x:Int32 give strings here, unlike MAUI, which creates the typed value.
        if (element.Name.NamespaceName == X)
        {
            return element.Value.Trim();
        }

        var type = ResolveType(element.Name.NamespaceName, element.Name.LocalName) ?? throw new XamlParseException($"Type {element.Name} not found");
        if (type == typeof(DataTemplate))
        {
            var child = element.Elements().First();
            return new DataTemplate
            {
                LoadTemplateFunc = () =>
                {
                    var scope = new NameScope(context.NameScope);
                    var content = Create(child, context with { NameScope = scope });
                    if (content is Element templated)
                    {
                        templated.NameScope = scope;
                    }

                    return content!;
                },
            };
        }

        // Only Setter elements with Property and Value attributes are read, and their values are
        // converted from text.
        if (type == typeof(Style))
        {
            var style = new Style(ResolveTypeName((string)element.Attribute("TargetType")!, element)!);
            foreach (var setter in element.Elements())
            {
                var property = FindBindableProperty(style.TargetType, (string)setter.Attribute("Property")!)!;
                style.Setters.Add(new Setter { Property = property, Value = Convert((string)setter.Attribute("Value")!, property.ReturnType, null) });
            }

            return style;
        }

        var instance = Activator.CreateInstance(type, nonPublic: true)!;
        Apply(instance, element, context);
        return instance;
    }

    static void SetContent(object target, string name, List<object?> values)
    {
        var clr = FindProperty(target.GetType(), name)!;
        if (!(values.Count == 1 && clr.CanWrite && clr.PropertyType.IsInstanceOfType(values[0])) && clr.GetValue(target) is { } current &&
            current.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1) is { } add)
        {
            values.ForEach(v => add.Invoke(current, [v]));
        }
        else
        {
            SetValue(target, name, values[0]);
        }
    }

    static void SetMember(object target, string name, string value, XElement element, Context context)
    {
        var type = target.GetType();
        if (type.GetEvent(name) is { } eventInfo)
        {
            eventInfo.AddEventHandler(target, FindMethod(context.Root.GetType(), value)!.CreateDelegate(eventInfo.EventHandlerType!, context.Root));
            return;
        }

        var dot = name.LastIndexOf('.');
        var property = FindBindableProperty(dot < 0 ? type : ResolveType(element.GetDefaultNamespace().NamespaceName, name[..dot])!, name[(dot + 1)..]);
        var provided = value.StartsWith('{') ? ProvideMarkup(value, element, context.NameScope) : value;
        if (property == null || target is not BindableObject bindable)
        {
            if (provided is not BindingBase)
            {
                SetValue(target, name, provided);
            }

            return;
        }

        switch (provided)
        {
            case BindingBase binding:
                bindable.SetBinding(property, binding);
                break;
            case DynamicResourceReference dynamic:
                if (context.Root is Element root && root.TryFindResource(dynamic.Key, out var found))
                {
                    bindable.SetValue(property, found);
                }

                ResourceDictionary.ValueChanged += (_, key) =>
                {
                    if (key == dynamic.Key && target is Element owner && owner.TryFindResource(key, out var changed))
                    {
                        bindable.SetValue(property, changed);
                    }
                };
                break;
            default:
                bindable.SetValue(property, provided is string text ? Convert(text, property.ReturnType, FindProperty(type, property.PropertyName)) : provided);
                break;
        }
    }

    static void SetValue(object target, string name, object? value)
    {
        var clr = FindProperty(target.GetType(), name);
        if (target is BindableObject bindable && FindBindableProperty(target.GetType(), name) is { } property)
        {
            bindable.SetValue(property, value is string text ? Convert(text, property.ReturnType, clr) : value);
        }
        else
        {
            clr!.SetValue(target, value is string text ? Convert(text, clr.PropertyType, clr) : BindingConversion.ConvertTo(value, clr.PropertyType));
        }
    }

    static object? Convert(string text, Type type, PropertyInfo? property) =>
        property?.GetCustomAttribute<TypeConverterAttribute>() is { } attribute
            ? ((TypeConverter)Activator.CreateInstance(Type.GetType(attribute.ConverterTypeName)!)!).ConvertFromInvariantString(text)
            : XamlValues.FromString(text, type);

    static object? ProvideMarkup(string text, XElement element, INameScope scope)
    {
        var inner = text.Trim()[1..^1].Trim();
        var space = inner.IndexOf(' ');
        var args = new Dictionary<string, string>();
        var rest = space < 0 ? string.Empty : inner[(space + 1)..] + ",";
        var (depth, quoted, start) = (0, false, 0);
        for (var i = 0; i < rest.Length; i++)
        {
            switch (rest[i])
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
                case ',' when !quoted && depth == 0:
                    var part = rest[start..i].Trim();
                    var equals = part.IndexOf('=');
                    var key = equals > 0 && part[..equals].All(char.IsLetter) ? part[..equals] : string.Empty;
                    var raw = part[(key.Length == 0 ? 0 : equals + 1)..].Trim();
                    args[key] = raw.StartsWith('\'') ? raw[1..^1] : raw;
                    start = i + 1;
                    break;
            }
        }

        object? Value(string key) => args.TryGetValue(key, out var raw) && raw.StartsWith('{') ? ProvideMarkup(raw, element, scope) : args.GetValueOrDefault(key);
        // Only these markup extensions are understood; any other, including StaticResource and
        // OnPlatform, throws XamlParseException.
        return (space < 0 ? inner : inner[..space]) switch
        {
            "Binding" => new Binding(args.GetValueOrDefault(string.Empty) ?? ".", Enum.Parse<BindingMode>(args.GetValueOrDefault("Mode") ?? "Default"),
                stringFormat: args.GetValueOrDefault("StringFormat"), source: Value("Source")),
            "DynamicResource" => new DynamicResourceReference(args[string.Empty]),
            "x:Reference" => scope.FindByName(args[string.Empty]),
            "x:Type" => ResolveTypeName(args[string.Empty], element),
            "RelativeSource" => new RelativeBindingSource(Enum.Parse<RelativeBindingSourceMode>(args["Mode"]), (Type?)Value("AncestorType")),
            var name => throw new XamlParseException($"Markup extension {name} not supported"),
        };
    }

    static MethodInfo? FindMethod(Type? type, string name) =>
        type == null ? null : type.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? FindMethod(type.BaseType, name);

    static PropertyInfo? FindProperty(Type? type, string name) =>
        type == null ? null : type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? FindProperty(type.BaseType, name);

    static BindableProperty? FindBindableProperty(Type type, string name) =>
        type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as BindableProperty;

    static Type? ResolveTypeName(string name, XElement element)
    {
        var colon = name.IndexOf(':');
        return ResolveType((colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(name[..colon])!).NamespaceName, name[(colon + 1)..]);
    }

    static Type? ResolveType(string ns, string name) => TypeCache.GetOrAdd(ns + ":" + name, _ =>
    {
        // Any non-clr namespace, the MAUI URI included, maps to Microsoft.Maui.Controls, and the
        // assembly part of a clr-namespace is ignored: the type is looked up in every loaded
        // assembly.
        var clr = ns.StartsWith("clr-namespace:", StringComparison.Ordinal) ? ns["clr-namespace:".Length..].Split(';')[0] : "Microsoft.Maui.Controls";
        return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(clr + "." + name)).FirstOrDefault(t => t != null);
    });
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

        if (type == typeof(LayoutOptions))
        {
            return LayoutOptions.Parse(text);
        }

        if (type == typeof(Keyboard))
        {
            return Keyboard.Parse(text);
        }

        var implicitOperator = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType == typeof(string));
        if (implicitOperator != null)
        {
            return implicitOperator.Invoke(null, [text]);
        }

        var parse = type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, [typeof(string)]);
        return parse != null ? parse.Invoke(null, [text]) : throw new XamlParseException($"Cannot convert '{text}' to {type.Name}");
    }
}
