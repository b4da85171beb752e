/*
 * Builds a localized setup page: KeyRow delegates configure KeyBuilder rows, and Show turns each
 * into a view bound to the page's existing view model. Text is looked up by key in a LanguageTexts
 * table that defaults to the current one and can be swapped with Language. Typed rows from As bind
 * a view-model property both ways, writing through the setter on user input and refreshing when
 * the view model reports a change. Show must run after configuration; the three-delegate Build
 * overload calls it, while the single-argument Build only returns the builder.
 */
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Input;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Resources;

namespace OCTech.AppCore.Factories;

public delegate KeyBuilder<T> KeyRow<T>(KeyBuilder<T> key)
    where T : class;

public static class SetupPageBuilderExtensions
{
    /// <summary>
    /// Returns a builder without showing anything; since Show is internal, code outside this
    /// assembly finishes a page through the other overload.
    /// </summary>
    public static SetupPageBuilder<T> Build<T>(this ContentPage page)
        where T : class => new(page);

    public static void Build<T>(this ContentPage page, Func<SetupPageBuilder<T>, object>? bttt = null, Func<SetupPageBuilder<T>, object>? bttu = null,
        Func<SetupPageBuilder<T>, object>? bttv = null)
        where T : class
    {
        var builder = new SetupPageBuilder<T>(page);
        bttt?.Invoke(builder);
        bttu?.Invoke(builder);
        bttv?.Invoke(builder);
        builder.Show();
    }
}

public sealed class SetupPageBuilder<T>(ContentPage page)
    where T : class
{
    readonly List<KeyBuilder<T>> keys = [];
    /// <summary>
    /// Captured at construction; Language replaces it.
    /// </summary>
    DefaultBindings.LanguageTexts language = DefaultBindings.Current.Language;
    string? help;
    Action<dynamic, T, SetupPageBuilder<T>>? activated;

    /// <summary>
    /// Resolves the text at call time, so Language must come first to affect the title.
    /// </summary>
    public SetupPageBuilder<T> LocalizedTitle(string key) => Apply(() => page.Title = Text(key));

    public SetupPageBuilder<T> Language(DefaultBindings.LanguageTexts texts) => Apply(() => language = texts);

    public SetupPageBuilder<T> StringFrom(DefaultBindings.LanguageTexts texts) => Language(texts);

    public SetupPageBuilder<T> HelpText(string key) => Apply(() => help = key);

    public SetupPageBuilder<T> HasTitleView(out View titleView, string key)
    {
        // Sets both the title view label and the page title from the same key.
        NavigationPage.SetTitleView(page, titleView = new Label { Text = Text(key) });
        return LocalizedTitle(key);
    }

    /// <summary>
    /// Each call adds another Done item that navigates back.
    /// </summary>
    public SetupPageBuilder<T> UsesNavigation(INavigationService navigationService) =>
        Apply(() => page.ToolbarItems.Add(new ToolbarItem { Text = "Done", Command = new Command(async () => await navigationService.NavigateBackAsync()) }));

    public SetupPageBuilder<T> UsesMeasurementSystem(string measurementSystem) => this;

    /// <summary>
    /// Forwards to the first four slots of HasKeys.
    /// </summary>
    public SetupPageBuilder<T> HasOptions(KeyRow<T>? cttt = null, KeyRow<T>? cutt = null, KeyRow<T>? cuut = null, KeyRow<T>? cuuu = null) => HasKeys(cttt, cutt, cuut, cuuu);

    /// <summary>
    /// Each non-null row runs on a fresh KeyBuilder; rows that never set a key are dropped because
    /// rendering needs the key for its text. Repeated calls append.
    /// </summary>
    public SetupPageBuilder<T> HasKeys(KeyRow<T>? cttt = null, KeyRow<T>? cutt = null, KeyRow<T>? cuut = null, KeyRow<T>? cuuu = null, KeyRow<T>? cvut = null,
        KeyRow<T>? cvvt = null, KeyRow<T>? cvvu = null, KeyRow<T>? cvvv = null, KeyRow<T>? cwtt = null, KeyRow<T>? cwut = null, KeyRow<T>? cwuu = null,
        KeyRow<T>? cwvt = null, KeyRow<T>? cwvu = null, KeyRow<T>? cwvv = null, KeyRow<T>? cxtt = null, KeyRow<T>? cxut = null, KeyRow<T>? cxuu = null,
        KeyRow<T>? cxvt = null, KeyRow<T>? cxvu = null, KeyRow<T>? cxvv = null, KeyRow<T>? cyvv = null, KeyRow<T>? cyvu = null, KeyRow<T>? cyyt = null,
        KeyRow<T>? cyyu = null, KeyRow<T>? ctytt = null) =>
        Apply(() => keys.AddRange(new[] { cttt, cutt, cuut, cuuu, cvut, cvvt, cvvu, cvvv, cwtt, cwut, cwuu, cwvt, cwvu, cwvv, cxtt, cxut, cxuu, cxvt, cxvu, cxvv, cyvv, cyvu, cyyt, cyyu, ctytt }
            .Select(row => row?.Invoke(new KeyBuilder<T>())).OfType<KeyBuilder<T>>().Where(k => k.KeyName != null)));

    public SetupPageBuilder<T> OnActivated(Action<dynamic, T, SetupPageBuilder<T>> handler) => Apply(() => activated = handler);

    internal string Text(string key) => language[key];

    internal void Show()
    {
        // The BindingContext must already be a T; the cast throws otherwise.
        var viewModel = (T)page.BindingContext;
        var rows = new VerticalStackLayout();
        // Existing content is detached from the page before it joins the stack, since a view can
        // have only one parent, and it ends up above the generated rows.
        if (page.Content is { } content)
        {
            page.Content = null;
            rows.Add(content);
        }

        // Header keys come first; OrderBy is stable, so A, H1, B, H2 becomes H1, H2, A, B.
        foreach (var key in keys.OrderBy(k => !k.IsHeaderKey))
        {
            rows.Add(key.Create(viewModel, this));
        }

        if (help != null)
        {
            rows.Add(new Label { Text = Text(help) });
        }

        page.Content = new ScrollView { Content = rows };
        // The page is passed as dynamic once its content is in place.
        activated?.Invoke(page, viewModel, this);
    }

    SetupPageBuilder<T> Apply(Action change)
    {
        change();
        return this;
    }
}

public class KeyBuilder<T>
    where T : class
{
    Func<T, ICommand?>? command;

    internal string? KeyName { get; set; }

    internal object? ChoiceValue { get; set; }

    internal bool IsHeaderKey { get; private set; }

    public KeyBuilder<T> Key(string key) => Apply(() => KeyName = key);

    public KeyBuilder<T> Value(object? value) => Apply(() => ChoiceValue = value);

    public KeyBuilder<T> IsHeader() => Apply(() => IsHeaderKey = true);

    public KeyBuilder<T> Command(Func<T, ICommand?> getter) => Apply(() => command = getter);

    /// <summary>
    /// Copies only KeyName and ChoiceValue; IsHeader and Command set before As are not carried
    /// over.
    /// </summary>
    public KeyBuilder<T, TValue> As<TValue>(Expression<Func<T, TValue>> property) => new(this, property);

    /// <summary>
    /// Header keys render as bold labels, others as buttons whose command comes from the getter,
    /// null when none was set.
    /// </summary>
    internal virtual View Create(T viewModel, SetupPageBuilder<T> builder) => IsHeaderKey
        ? new Label { Text = builder.Text(KeyName!), FontAttributes = FontAttributes.Bold }
        : new Button { Text = builder.Text(KeyName!), Command = command?.Invoke(viewModel) };

    KeyBuilder<T> Apply(Action change)
    {
        change();
        return this;
    }
}

public sealed class KeyBuilder<T, TValue> : KeyBuilder<T>
    where T : class
{
    readonly Func<T, TValue> getter;
    readonly string name;
    Action<T, TValue>? setter;

    /// <summary>
    /// The expression body must be a plain member access such as vm =&gt; vm.Speed, or the cast
    /// throws; the member name is later matched against PropertyChanged names.
    /// </summary>
    internal KeyBuilder(KeyBuilder<T> key, Expression<Func<T, TValue>> property)
    {
        (KeyName, ChoiceValue, getter, name) = (key.KeyName, key.ChoiceValue, property.Compile(), ((MemberExpression)property.Body).Member.Name);
    }

    public KeyBuilder<T, TValue> To(Action<T, TValue> changed)
    {
        setter = changed;
        return this;
    }

    internal override View Create(T viewModel, SetupPageBuilder<T> builder)
    {
        var title = builder.Text(KeyName!);
        View view;
        Action refresh;
        // A bool with a choice value becomes a radio button; ChoiceValue itself is only tested for
        // null.
        if (typeof(TValue) == typeof(bool) && ChoiceValue != null)
        {
            var radio = new RadioButton { Content = title };
            // Checking writes true; unchecking passes the current value, which Set ignores, so
            // this row never writes false.
            radio.CheckedChanged += (_, e) => Set(e.Value ? true : getter(viewModel));
            (view, refresh) = (radio, () => radio.IsChecked = (bool)(object)getter(viewModel)!);
        }
        else if (typeof(TValue) == typeof(bool))
        {
            var toggle = new Switch { AutomationId = title };
            toggle.Toggled += (_, e) => Set(e.Value);
            (view, refresh) = (toggle, () => toggle.IsToggled = (bool)(object)getter(viewModel)!);
        }
        else if (typeof(TValue).IsEnum)
        {
            var picker = new Picker { Title = title, ItemsSource = Enum.GetNames(typeof(TValue)) };
            // Writes the enum value whose name was picked.
            picker.SelectedIndexChanged += (_, _) => Set(Enum.Parse(typeof(TValue), (string)picker.SelectedItem!));
            (view, refresh) = (picker, () => picker.SelectedItem = getter(viewModel)!.ToString());
        }
        else
        {
            var entry = new Entry { Placeholder = title };
            (view, refresh) = (entry, () => entry.Text = Convert.ToString(getter(viewModel), CultureInfo.InvariantCulture));
            // On bad input the text is restored from the view model instead of writing.
            entry.Completed += (_, _) =>
            {
                try
                {
                    Set(Convert.ChangeType(entry.Text, typeof(TValue), CultureInfo.InvariantCulture));
                }
                catch (Exception e) when (e is FormatException or OverflowException)
                {
                    refresh();
                }
            };
        }

        // Handlers are attached before this first refresh, so it can fire them; the equality check
        // in Set keeps that from writing the same value back.
        refresh();
        ((INotifyPropertyChanged)viewModel).PropertyChanged += (_, e) =>
        {
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
            {
                // Refresh is dispatched so the view is updated on its own thread whichever thread
                // raised the change.
                view.Dispatcher.Dispatch(refresh);
            }
        };
        return view;

        void Set(object? value)
        {
            // Object equality compares boxed values, e.g. a boxed 5 equals 5, so unchanged values
            // are never written.
            if (!Equals(value, getter(viewModel)))
            {
                setter?.Invoke(viewModel, (TValue)value!);
            }
        }
    }
}
