using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Core.Resources;
using OCTech.Mvvm.ViewModels.Settings;

namespace OCTech.AppCore.Factories;

/// <summary>
/// Builds a settings page from a view model: one row per option the builders declare.
/// </summary>
public static class PageBuilderExtensions
{
    /// <summary>
    /// Declares the page's rows with the named builders, in the order given, shows them as the page's content and then runs its activation.
    /// The view model is the page's binding context, or else one made with the app's services.
    /// </summary>
    public static void Build<T>(this ContentPage page, Func<PageBuilder<T>, object>? bt = null, Func<PageBuilder<T>, object>? bttt = null,
        Func<PageBuilder<T>, object>? rud = null, Func<PageBuilder<T>, object>? ruu = null, Func<PageBuilder<T>, object>? rtr = null,
        Func<PageBuilder<T>, object>? ruur = null, Func<PageBuilder<T>, object>? bttv = null)
        where T : class
    {
        var services = IPlatformApplication.Current!.Services;
        var viewModel = page.BindingContext as T ?? ActivatorUtilities.CreateInstance<T>(services);
        var builder = new PageBuilder<T>();
        foreach (var build in new[] { bt, bttt, rud, ruu, rtr, ruur, bttv })
            build?.Invoke(builder);

        var rows = new VerticalStackLayout { Padding = 16, Spacing = 8 };
        foreach (var option in builder.Options)
            option.AddRows(rows, viewModel);

        page.BindingContext = viewModel;
        page.Content = new ScrollView { Content = rows };
        builder.Activated?.Invoke(page, viewModel, new BuildContext(services.GetRequiredService<AdapterSettings>()));
    }
}

/// <summary>
/// What the activation of a built page reaches: the settings it writes.
/// </summary>
public sealed record BuildContext(AdapterSettings Setting);

/// <summary>
/// Declares the options of a page and what happens when it is activated.
/// </summary>
public sealed class PageBuilder<T>
    where T : class
{
    internal List<OptionBuilder<T>> Options { get; } = [];

    internal Func<Page, T, BuildContext, Task>? Activated { get; private set; }

    /// <summary>Adds options, in the order given.</summary>
    public PageBuilder<T> HasOptions(Func<OptionBuilder<T>, OptionBuilder<T>>? s = null, Func<OptionBuilder<T>, OptionBuilder<T>>? cuu = null,
        Func<OptionBuilder<T>, OptionBuilder<T>>? cyy = null, Func<OptionBuilder<T>, OptionBuilder<T>>? dff = null, Func<OptionBuilder<T>, OptionBuilder<T>>? dll = null,
        Func<OptionBuilder<T>, OptionBuilder<T>>? dsg = null, Func<OptionBuilder<T>, OptionBuilder<T>>? dtr = null, Func<OptionBuilder<T>, OptionBuilder<T>>? ds = null,
        Func<OptionBuilder<T>, OptionBuilder<T>>? dc = null, Func<OptionBuilder<T>, OptionBuilder<T>>? wrt = null, Func<OptionBuilder<T>, OptionBuilder<T>>? wrud = null,
        Func<OptionBuilder<T>, OptionBuilder<T>>? wr = null, Func<OptionBuilder<T>, OptionBuilder<T>>? dz = null, Func<OptionBuilder<T>, OptionBuilder<T>>? drr = null)
    {
        foreach (var option in new[] { s, cuu, cyy, dff, dll, dsg, dtr, ds, dc, wrt, wrud, wr, dz, drr })
        {
            if (option != null)
                Options.Add(option(new OptionBuilder<T>()));
        }

        return this;
    }

    /// <summary>Runs once the page shows its rows.</summary>
    public PageBuilder<T> OnActivated(Func<Page, T, BuildContext, Task> activated)
    {
        Activated = activated;
        return this;
    }

    /// <summary>Describes the editor of values of type <typeparamref name="TValue"/>.</summary>
    public EditorBuilder As<TValue>() => new();
}

/// <summary>
/// Describes an editor; the rows choose their editor by the type of their value.
/// </summary>
public sealed class EditorBuilder
{
    /// <summary>Lets the text scroll.</summary>
    public EditorBuilder IsScrollableTextEntry() => this;

    /// <summary>Takes numbers only.</summary>
    public EditorBuilder IsNumeric() => this;

    /// <summary>Shows or hides the menu of the editor.</summary>
    public EditorBuilder IsShowingMenuItems(bool isShowing) => this;
}

/// <summary>
/// One option: a header, its title and help, and either a list of keys to choose from or a value of the view model.
/// </summary>
public class OptionBuilder<T>
    where T : class
{
    readonly List<string> headers = [];
    readonly List<KeyValueOption> keys = [];
    string? help;
    Func<T, Dictionary<string, object>>? selection;
    Action<T, KeyValueOption>? choose;

    /// <summary>Adds a header: the text of the key, else the fallback.</summary>
    public OptionBuilder<T> Header(string key, string? fallback = null)
    {
        headers.Add(Text(key) ?? fallback ?? key);
        return this;
    }

    /// <summary>Adds a key with its title; the first key titles a value.</summary>
    public OptionBuilder<T> Key(string key, string? title = null)
    {
        keys.Add(new(key, title ?? key));
        return this;
    }

    /// <summary>Sets the value the option stands for.</summary>
    public OptionBuilder<T> Value(object? value) => this;

    /// <summary>Sets the help text, by key.</summary>
    public OptionBuilder<T> HelpText(string key)
    {
        help = Text(key) ?? key;
        return this;
    }

    /// <summary>Gives the view model's current choice.</summary>
    public OptionBuilder<T> OnSelection(Func<T, Dictionary<string, object>> current)
    {
        selection = current;
        return this;
    }

    /// <summary>Runs when the user chooses a key.</summary>
    public OptionBuilder<T> To(Action<T, KeyValueOption> chosen)
    {
        choose = chosen;
        return this;
    }

    /// <summary>Binds the option to a value of the view model.</summary>
    public OptionBuilder<T, TValue> As<TValue>(Func<T, TValue> getter) => new(this, getter);

    internal virtual void AddRows(Layout rows, T viewModel)
    {
        if (headers.Count > 1)
            rows.Add(new Label { Text = headers[0], FontAttributes = FontAttributes.Bold });

        var picker = new Picker { Title = headers.LastOrDefault() ?? string.Empty, ItemsSource = keys.Select(k => k.Title).ToList() };
        var current = selection?.Invoke(viewModel).Values.OfType<KeyValueOption>().FirstOrDefault();
        picker.SelectedIndex = keys.FindIndex(k => k.Key == current?.Key);
        picker.SelectedIndexChanged += (_, _) =>
        {
            if (picker.SelectedIndex >= 0)
                choose?.Invoke(viewModel, keys[picker.SelectedIndex]);
        };
        rows.Add(picker);
    }

    internal void AddTitled(Layout rows, View editor)
    {
        foreach (var header in headers)
            rows.Add(new Label { Text = header, FontAttributes = FontAttributes.Bold });

        rows.Add(editor);
        if (help != null)
            rows.Add(new Label { Text = help, FontSize = 12 });
    }

    internal string Title => keys.FirstOrDefault()?.Title ?? string.Empty;

    static string? Text(string key) => DefaultBindings.Current.Language.GetValueOrDefault(key);
}

/// <summary>
/// An option bound to a value of the view model: a switch for a flag, an entry for a number or a text.
/// </summary>
public sealed class OptionBuilder<T, TValue>(OptionBuilder<T> option, Func<T, TValue> getter) : OptionBuilder<T>
    where T : class
{
    Action<T, TValue>? setter;

    /// <summary>Runs when the user changes the value.</summary>
    public OptionBuilder<T, TValue> To(Action<T, TValue> changed)
    {
        setter = changed;
        return this;
    }

    internal override void AddRows(Layout rows, T viewModel)
    {
        if (getter(viewModel) is bool flag)
        {
            var toggle = new Switch { AutomationId = option.Title, IsToggled = flag };
            toggle.Toggled += (_, e) => setter?.Invoke(viewModel, (TValue)(object)e.Value);
            option.AddTitled(rows, toggle);
            return;
        }

        var entry = new Entry { Placeholder = option.Title, Text = Convert.ToString(getter(viewModel), CultureInfo.InvariantCulture) };
        if (typeof(TValue) == typeof(int))
            entry.Keyboard = Keyboard.Numeric;

        entry.Completed += (_, _) =>
        {
            try
            {
                setter?.Invoke(viewModel, (TValue)Convert.ChangeType(entry.Text, typeof(TValue), CultureInfo.InvariantCulture));
            }
            catch (FormatException)
            {
                entry.Text = Convert.ToString(getter(viewModel), CultureInfo.InvariantCulture);
            }
        };
        option.AddTitled(rows, entry);
    }
}
