using System.Windows.Input;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// Represents a preference for a button.
/// </summary>
public sealed class ButtonPreference(string name, ICommand command, Microsoft.Maui.Controls.Style style = null)
    : Preference(name)
{
    private readonly ICommand command = command;
    private readonly Microsoft.Maui.Controls.Style style = style;

    /// <summary>
    /// Exposes the command for the row's button. The row holds no value, so refreshing does
    /// nothing.
    /// </summary>
    internal ICommand Command => command;

    /// <summary>
    /// Refreshes the value of the preference.
    /// </summary>
    protected sealed override void RefreshValueCore() { }
}
