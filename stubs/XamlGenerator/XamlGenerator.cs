// Stand-in for the MAUI XAML compiler: emits InitializeComponent() and the x:Name fields of each .xaml (or, for a class that loads its XAML itself with LoadFromXaml(typeof(...)), registers the XAML and emits the fields); the tree is built at run time from the same XAML.
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace XamlGenerator;

/// <summary>
/// The XAML text goes into the generated code as a verbatim string literal that is handed to
/// LoadFromXaml, whereas MAUI's own generator passes typeof(the class) and the markup is read from
/// the assembly's embedded resource.
/// </summary>
[Generator]
public sealed class XamlSourceGenerator : IIncrementalGenerator
{
    const string XamlNamespace = "http://schemas.microsoft.com/winfx/2009/xaml";
    const string MauiNamespace = "http://schemas.microsoft.com/dotnet/2021/maui";

    static readonly string[] MauiClrNamespaces =
    {
        "Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui.Controls.Maps", "Microsoft.Maui.Controls.Xaml", "Microsoft.Maui",
    };

    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        var files = context.AdditionalTextsProvider
            .Where(f => f.Path.EndsWith(".xaml"))
            .Select((f, ct) => (f.Path, Text: f.GetText(ct)?.ToString()));
        context.RegisterSourceOutput(files.Combine(context.CompilationProvider), (spc, pair) =>
        {
            var (path, text) = pair.Left;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            var source = Generate(text, pair.Right);
            if (source != null)
            {
                spc.AddSource(System.IO.Path.GetFileNameWithoutExtension(path) + "." + (uint)path.GetHashCode() + ".xaml.g.cs", source);
            }
        });
    }

    static string Generate(string text, Compilation compilation)
    {
        var document = XDocument.Parse(text);
        var root = document.Root;
        var className = (string)root.Attribute(XName.Get("Class", XamlNamespace));
        if (className == null)
        {
            return null;
        }

        var dot = className.LastIndexOf('.');
        var ns = dot < 0 ? null : className.Substring(0, dot);
        var name = className.Substring(dot + 1);
        var fields = new StringBuilder();
        var assignments = new StringBuilder();
        foreach (var element in root.Descendants().Where(e => !IsInTemplate(e, root)))
        {
            var fieldName = (string)element.Attribute(XName.Get("Name", XamlNamespace));
            if (fieldName == null)
            {
                continue;
            }

            var type = ResolveType(element.Name, compilation);
            var modifier = ((string)element.Attribute(XName.Get("FieldModifier", XamlNamespace)) ?? "private").ToLowerInvariant();
            fields.AppendLine($"        {modifier} {type} {fieldName};");
            assignments.AppendLine($"            {fieldName} = global::Microsoft.Maui.Controls.NameScopeExtensions.FindByName<{type}>(this, \"{fieldName}\");");
        }

        var literal = "@\"" + text.Replace("\"", "\"\"") + "\"";
        if (compilation.GetTypeByMetadataName(className)?.GetMembers("InitializeComponent").Length > 0)
        {
            var registration = $@"    internal static class XamlOf{name}
    {{
        [global::System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register() => global::Microsoft.Maui.Controls.Xaml.Extensions.RegisterXaml(typeof({name}), {literal});
    }}
" + (fields.Length == 0 ? "" : $@"    partial class {name}
    {{
{fields}    }}
");
            return "#nullable disable\n" + (ns == null ? registration : $"namespace {ns}\n{{\n{registration}}}\n");
        }

        var body = $@"    partial class {name}
    {{
{fields}
        [global::System.CodeDom.Compiler.GeneratedCode(""XamlGenerator"", ""1.0"")]
        private void InitializeComponent()
        {{
            global::Microsoft.Maui.Controls.Xaml.Extensions.LoadFromXaml(this, {literal});
{assignments}        }}
    }}
";
        return "#nullable disable\n" + (ns == null ? body : $"namespace {ns}\n{{\n{body}}}\n");
    }

    static bool IsInTemplate(XElement element, XElement root)
    {
        for (var parent = element.Parent; parent != null && parent != root; parent = parent.Parent)
        {
            if (parent.Name.LocalName == "DataTemplate" || parent.Name.LocalName == "ControlTemplate")
            {
                return true;
            }
        }

        return false;
    }

    static string ResolveType(XName name, Compilation compilation)
    {
        var ns = name.NamespaceName;
        IEnumerable<string> candidates;
        if (ns.StartsWith("clr-namespace:"))
        {
            candidates = new[] { ns.Substring("clr-namespace:".Length).Split(';')[0] };
        }
        else if (ns.StartsWith("using:"))
        {
            candidates = new[] { ns.Substring("using:".Length) };
        }
        else
        {
            candidates = MauiClrNamespaces;
        }

        foreach (var candidate in candidates)
        {
            var full = candidate + "." + name.LocalName;
            if (compilation.GetTypeByMetadataName(full) != null)
            {
                return "global::" + full;
            }
        }

        return "global::" + candidates.First() + "." + name.LocalName;
    }
}
