/*
 * Builds a MAUI settings page in code: Build resolves or creates the page's view model, runs each
 * setup delegate against one PageBuilder, then asks every collected option to add its rows to a
 * vertical stack inside a ScrollView. A plain OptionBuilder renders as a Picker over its keys,
 * while the typed OptionBuilder made by As renders a Switch for a bool value or a numeric Entry
 * otherwise, writing user changes back through its setter. The optional activation handler runs
 * last, once the content is in place.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Settings;

namespace OCTech.AppCore.Factories;

public static class PageBuilderExtensions
{
    public static void Build<T>(this ContentPage page, PageSetup<T>? bt = null, PageSetup<T>? bttt = null, PageSetup<T>? rud = null,
        PageSetup<T>? ruu = null, PageSetup<T>? rtr = null, PageSetup<T>? ruur = null, PageSetup<T>? bttv = null)
        where T : class
    {
        var services = IPlatformApplication.Current!.Services;
        // An existing BindingContext of type T is reused; otherwise the view model is built with
        // constructor injection from the app's services.
        var viewModel = page.BindingContext as T ?? ActivatorUtilities.CreateInstance<T>(services);
        var builder = new PageBuilder<T>();
        // Null setups are skipped and the rest run in parameter order, so options appear in that
        // order.
        foreach (var build in new[] { bt, bttt, rud, ruu, rtr, ruur, bttv })
            build?.Invoke(builder);

        var rows = new VerticalStackLayout { Padding = 16, Spacing = 8 };
        builder.Options.ForEach(option => option.AddRows(rows, viewModel));
        page.BindingContext = viewModel;
        page.Content = new ScrollView { Content = rows };
        // AdapterSettings is resolved only when a handler is registered, and the returned Task is
        // not awaited, so Build returns before an asynchronous handler finishes.
        builder.Activated?.Invoke(page, viewModel, new BuildContext(services.GetRequiredService<AdapterSettings>()));
    }
}

public sealed record BuildContext(AdapterSettings Setting);

public delegate object PageSetup<T>(PageBuilder<T> page)
    where T : class;

public delegate OptionBuilder<T> OptionSetup<T>(OptionBuilder<T> option)
    where T : class;

public sealed class PageBuilder<T>
    where T : class
{
    internal List<OptionBuilder<T>> Options { get; } = [];

    internal Func<Page, T, BuildContext, Task>? Activated { get; private set; }

    public PageBuilder<T> HasOptions(OptionSetup<T>? s = null, OptionSetup<T>? cuu = null, OptionSetup<T>? cyy = null, OptionSetup<T>? dff = null,
        OptionSetup<T>? dll = null, OptionSetup<T>? dsg = null, OptionSetup<T>? dtr = null, OptionSetup<T>? ds = null, OptionSetup<T>? dc = null,
        OptionSetup<T>? wrt = null, OptionSetup<T>? wrud = null, OptionSetup<T>? wr = null, OptionSetup<T>? dz = null, OptionSetup<T>? drr = null)
    {
        // Each non-null setup gets a fresh OptionBuilder and the builder it returns is kept, which
        // lets a setup hand back the typed builder from As; repeated calls append.
        Options.AddRange(new[] { s, cuu, cyy, dff, dll, dsg, dtr, ds, dc, wrt, wrud, wr, dz, drr }.OfType<OptionSetup<T>>().Select(o => o(new())));
        return this;
    }

    public PageBuilder<T> OnActivated(Func<Page, T, BuildContext, Task> activated)
    {
        // A later call replaces the earlier handler.
        Activated = activated;
        return this;
    }

    public PageBuilder<T> As<TValue>() => this;

    public PageBuilder<T> IsScrollableTextEntry() => this;

    public PageBuilder<T> IsNumeric() => this;

    public PageBuilder<T> IsShowingMenuItems(bool isShowing) => this;
}

public class OptionBuilder<T>
    where T : class
{
    readonly List<string> headers = [];
    readonly List<KeyValueOption> keys = [];
    string? help;
    Func<T, Dictionary<string, object>>? selection;
    Action<T, KeyValueOption>? choose;

    /// <summary>
    /// The first key's title, used by the typed builder as placeholder or automation id.
    /// </summary>
    internal string Title => keys.FirstOrDefault()?.Title ?? string.Empty;

    /// <summary>
    /// Stores fallback when given, otherwise the key itself.
    /// </summary>
    public OptionBuilder<T> Header(string key, string? fallback = null) => With(() => headers.Add(fallback ?? key));

    public OptionBuilder<T> Key(string key, string? title = null) => With(() => keys.Add(new(key, title ?? key)));

    public OptionBuilder<T> Value(object? value) => this;

    public OptionBuilder<T> HelpText(string key) => With(() => help = key);

    public OptionBuilder<T> OnSelection(Func<T, Dictionary<string, object>> current) => With(() => selection = current);

    public OptionBuilder<T> To(Action<T, KeyValueOption> chosen) => With(() => choose = chosen);

    /// <summary>
    /// The returned wrapper renders with this builder's headers, keys and help, so set those before
    /// As; header or key calls made on the wrapper are not rendered.
    /// </summary>
    public OptionBuilder<T, TValue> As<TValue>(Func<T, TValue> getter) => new(this, getter);

    internal virtual void AddRows(Layout rows, T viewModel)
    {
        // The last header becomes the picker title; earlier ones are drawn as bold labels above
        // it.
        var picker = new Picker { Title = headers.LastOrDefault(), ItemsSource = keys.Select(k => k.Title).ToList() };
        // Selects the key matching the first KeyValueOption in the dictionary from OnSelection,
        // e.g. keys A, B with current option B give index 1; no match or no OnSelection leaves -1,
        // meaning nothing selected.
        picker.SelectedIndex = keys.FindIndex(k => k.Key == selection?.Invoke(viewModel).Values.OfType<KeyValueOption>().FirstOrDefault()?.Key);
        // Subscribed after the initial selection so setting it does not report a choice.
        picker.SelectedIndexChanged += (_, _) => choose?.Invoke(viewModel, keys[picker.SelectedIndex]);
        AddTitled(rows, picker, headers.SkipLast(1));
    }

    internal void AddTitled(Layout rows, View editor, IEnumerable<string>? titles = null)
    {
        // Defaults to all headers; help text follows the editor in smaller type.
        foreach (var header in titles ?? headers)
            rows.Add(new Label { Text = header, FontAttributes = FontAttributes.Bold });

        rows.Add(editor);
        if (help != null)
            rows.Add(new Label { Text = help, FontSize = 12 });
    }

    OptionBuilder<T> With(Action set)
    {
        set();
        return this;
    }
}

public sealed class OptionBuilder<T, TValue>(OptionBuilder<T> option, Func<T, TValue> getter) : OptionBuilder<T>
    where T : class
{
    Action<T, TValue>? setter;

    public OptionBuilder<T, TValue> To(Action<T, TValue> changed)
    {
        setter = changed;
        return this;
    }

    internal override void AddRows(Layout rows, T viewModel)
    {
        // The current value picks the editor: a bool gets a Switch, anything else, including null,
        // gets an Entry.
        if (getter(viewModel) is bool flag)
        {
            var toggle = new Switch { AutomationId = option.Title, IsToggled = flag };
            toggle.Toggled += (_, e) => setter?.Invoke(viewModel, (TValue)(object)e.Value);
            option.AddTitled(rows, toggle);
            return;
        }

        string Text() => Convert.ToString(getter(viewModel), CultureInfo.InvariantCulture)!;
        var entry = new Entry { Placeholder = option.Title, Text = Text(), Keyboard = Keyboard.Numeric };
        entry.Completed += (_, _) =>
        {
            try
            {
                // Text is converted to TValue with invariant culture, e.g. 12 for an int setting.
                setter?.Invoke(viewModel, (TValue)Convert.ChangeType(entry.Text, typeof(TValue), CultureInfo.InvariantCulture));
            }
            catch (Exception e) when (e is FormatException or OverflowException)
            {
                // Unparsable or out-of-range input, such as 12a or 99999999999 for an int, is
                // replaced with the current value.
                entry.Text = Text();
            }
        };
        option.AddTitled(rows, entry);
    }
}
