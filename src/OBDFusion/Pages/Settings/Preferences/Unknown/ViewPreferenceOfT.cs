namespace OBDFusion.Pages.Settings;

/// <summary>
/// A row that shows a view of its own.
/// </summary>
public class ViewPreference<TView> : ContentView
    where TView : View, new()
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ViewPreference{TView}"/> class.
    /// </summary>
    public ViewPreference() => Content = View;

    /// <summary>Gets the view the row shows.</summary>
    public TView View { get; } = new();

    /// <summary>Gets or sets the view of the preferences the row belongs to.</summary>
    internal PreferenceView PreferenceView { get; set; }

    internal void RefreshValue() => RefreshValueCore();

    /// <summary>Refreshes what the view shows.</summary>
    protected virtual void RefreshValueCore()
    {
    }
}

/// <summary>
/// A row with a label and a switch.
/// </summary>
public sealed class BoolPreference : ContentView
{
    private readonly Switch toggle = new();
    private readonly Label help = new() { FontSize = 12, IsVisible = false };

    /// <summary>
    /// Initializes a new instance of the <see cref="BoolPreference"/> class.
    /// </summary>
    public BoolPreference(bool isToggled = false)
    {
        toggle.IsToggled = isToggled;
        Content = new VerticalStackLayout { Children = { toggle, help } };
    }

    /// <summary>Gets or sets the label of the switch.</summary>
    public string Label { get => toggle.AutomationId; set => toggle.AutomationId = value; }

    /// <summary>Gets or sets the help text under the switch.</summary>
    public string HelpText { get => help.Text; set => (help.Text, help.IsVisible) = (value, value is not null); }

    /// <summary>Gets or sets a value indicating whether the user cannot change the switch.</summary>
    public bool IsReadOnly { get => !toggle.IsEnabled; set => toggle.IsEnabled = !value; }

    /// <summary>Gets the switch.</summary>
    public Switch Switch => toggle;
}

/// <summary>
/// A label whose text fits its width.
/// </summary>
public sealed class FontAutoScaleLabel : Label;
