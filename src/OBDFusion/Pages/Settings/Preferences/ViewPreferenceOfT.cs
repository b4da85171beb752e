namespace OBDFusion.Pages.Settings;

/// <summary>
/// A row that shows a view of its own.
/// </summary>
public class ViewPreference<TView> : ContentView
    where TView : View, new()
{
    /// <summary>
    /// View is created by its initializer before this body runs, so Content receives that same
    /// instance.
    /// </summary>
    public ViewPreference() => Content = View;

    public TView View { get; } = new();

    internal PreferenceView PreferenceView { get; set; }

    internal void RefreshValue() => RefreshValueCore();

    protected virtual void RefreshValueCore()
    {
    }
}

/// <summary>
/// A switch named by its label.
/// </summary>
public sealed class BoolPreference : Switch
{
    public BoolPreference(bool isToggled = false) => IsToggled = isToggled;

    /// <summary>
    /// The label is stored in AutomationId.
    /// </summary>
    public string Label { get => AutomationId; set => AutomationId = value; }

    public string HelpText { get; set; }

    /// <summary>
    /// Read-only is the inverse of IsEnabled.
    /// </summary>
    public bool IsReadOnly { get => !IsEnabled; set => IsEnabled = !value; }
}

/// <summary>
/// A label whose text fits its width.
/// </summary>
public sealed class FontAutoScaleLabel : Label;
