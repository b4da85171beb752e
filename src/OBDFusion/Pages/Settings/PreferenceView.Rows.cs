/*
 * Lays out a PreferencePage as a vertical stack of category sections and turns each preference
 * into a control chosen by its type, with the preference as its binding context. Show sets each
 * preference's PreferenceView and parent section before its row is built. It ends by asking every
 * category to refresh, so the controls pick up current values. Text preferences are written only
 * when the entry is completed and the text passes validation and parsing.
 */
namespace OBDFusion.Pages.Settings;

public sealed partial class PreferenceView
{
    public PreferencePage PreferencePage { get; private set; }

    private void Show(PreferencePage preferencePage)
    {
        PreferencePage = preferencePage;
        var layout = new VerticalStackLayout { Padding = 16, Spacing = 8 };
        foreach (var category in preferencePage.Categories)
        {
            // The section's visibility follows the category's IsVisible, through the category set
            // as binding context.
            var section = new SettingsCategoryLayout { BindingContext = category };
            section.SetBinding(IsVisibleProperty, nameof(PreferenceCategory.IsVisible));
            section.Add(new Label { Text = category.Title, FontAttributes = FontAttributes.Bold });
            foreach (var preference in category.Preferences)
            {
                // Set before ConfigureParent and CreateRow, so the preference can reach this view
                // while its row is built.
                preference.PreferenceView = this;
                preference.ConfigureParent(section);
                section.Add(CreateRow(preference));
                if (preference.HasHelp)
                    section.Add(new Label { Text = preference.HelpText, FontSize = 12 });
            }

            if (category.Footer is not null)
                section.Add(new Label { Text = category.Footer, FontSize = 12 });

            layout.Add(section);
        }

        Content = layout;
        // Runs after Content is set, so the refreshed values reach controls that are already in
        // the layout.
        preferencePage.Categories.ForEach(category => category.RefreshPreferences());
    }

    private static View CreateRow(Preference preference)
    {
        // The first matching arm wins, so if one listed type derives from another, the earlier arm
        // takes it. Any unlisted type gets a read-only label reading "Name: message".
        View row = preference switch
        {
            BooleanPreference => Bound(new Switch { AutomationId = preference.Name }, Switch.IsToggledProperty, BindingMode.TwoWay),
            SliderPreference slider => Bound(new Slider { AutomationId = preference.Name, Minimum = slider.Minimum, Maximum = slider.Maximum }, Slider.ValueProperty, BindingMode.TwoWay),
            IntPreference number => Editor(preference, number.Validation, Keyboard.Numeric, text => int.TryParse(text, out int value) ? () => number.Value = value : null),
            StringPreference text => Editor(preference, text.Validation, text.Keyboard, value => () => text.Value = value),
            ListPreference list => ListRow(list),
            ButtonPreference button => new Button { Text = preference.Name, Command = button.Command },
            ViewPreference view => new Button { Text = preference.Name, Command = view.ShowViewCommand },
            _ => Bound(new Label(), Label.TextProperty, BindingMode.OneWay, nameof(Preference.Message), preference.Name + ": {0}"),
        };
        // Set after the switch because every arm binds by relative path, such as "Value", and
        // those paths resolve against the preference.
        row.BindingContext = preference;
        return row;
    }

    private static View Bound(View view, BindableProperty property, BindingMode mode, string path = "Value", string format = null)
    {
        // The path defaults to "Value", so most rows bind to the preference's Value.
        view.SetBinding(property, new Binding(path, mode, stringFormat: format));
        return view;
    }

    /// <summary>
    /// parse returns the write to run, or null when the text can't be used. For an int preference,
    /// "12" gives an action that sets 12, and "abc" gives null.
    /// </summary>
    private static View Editor(Preference preference, IPreferenceValidation validation, Keyboard keyboard, Func<string, Action> parse)
    {
        var entry = validation is null ? new Entry() : new PreferenceValidationEntry(validation);
        entry.Placeholder = preference.Name;
        entry.Keyboard = keyboard;
        // One-way binding means typing never writes to the preference; only the Completed handler
        // below does.
        entry.SetBinding(Entry.TextProperty, new Binding("Value", BindingMode.OneWay));
        var error = new Label { IsVisible = false, TextColor = Colors.Red };
        // Validation runs first, and the text is parsed only if it passes. A null write becomes
        // the generic message. Since write stays null whenever an error is set, a value is written
        // only when no error remains.
        entry.Completed += (_, _) =>
        {
            error.Text = validation?.Validate(entry.Text);
            var write = error.Text is null ? parse(entry.Text) : null;
            error.Text ??= write is null ? "The value is not valid." : null;
            error.IsVisible = error.Text is not null;
            write?.Invoke();
        };
        return new VerticalStackLayout { Children = { entry, error } };
    }

    private static View ListRow(ListPreference list)
    {
        var picker = new Picker { Title = list.Name, ItemsSource = list.Names.ToList() };
        picker.SetBinding(Picker.SelectedIndexProperty, new Binding(nameof(ListPreference.SelectedIndex), BindingMode.TwoWay));
        picker.SetBinding(IsVisibleProperty, nameof(Preference.IsVisible));
        var selector = new Button { Command = list.SelectorCommand };
        selector.SetBinding(Button.TextProperty, new Binding(nameof(Preference.Message), stringFormat: list.Name + ": {0}"));
        // The picker and the selector button bind IsVisible in opposite senses, so exactly one of
        // them shows.
        selector.SetBinding(IsVisibleProperty, new Binding(nameof(Preference.IsVisible), converter: new InvertedBoolConverter()));
        return new VerticalStackLayout { Children = { picker, selector } };
    }
}

/// <summary>
/// Shows a view when a flag is off.
/// </summary>
internal sealed class InvertedBoolConverter : IValueConverter
{
    /// <summary>
    /// Anything other than a boxed true, including null, becomes true.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is not true;

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is not true;
}
