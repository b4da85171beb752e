namespace OBDFusion.Pages.Settings;

/// <summary>
/// Names and SelectorCommand are internal abstract, so only types in this assembly can override
/// them, and only those types can derive from this class.
/// </summary>
public abstract class ListPreference : Preference
{
    protected ListPreference(string name)
        : base(name)
    {
    }

    internal abstract IList<string> Names { get; }

    internal abstract System.Windows.Input.ICommand SelectorCommand { get; }

    /// <summary>
    ///     Gets the selected item name.
    /// </summary>
    /// <value>
    ///     The selected item name.
    /// </value>
    public abstract string SelectedItemName { get; }

    /// <summary>
    ///     Gets or sets the index of the selected item.
    /// </summary>
    /// <value>
    ///     The index of the selected item.
    /// </value>
    public abstract int SelectedIndex { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this instance is selection enabled.
    /// </summary>
    /// <value>
    ///     <c>true</c> if this instance is selection enabled; otherwise, <c>false</c>.
    /// </value>
    public abstract bool IsSelectionEnabled { get; set; }

}
