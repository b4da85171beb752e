/*
 * A preference that only exposes a command for showing a view. Refreshing does nothing, and
 * configuring the parent only runs the base check.
 */
using System.Windows.Input;

namespace OBDFusion.Pages.Settings;

public sealed class ViewPreference(string name, ICommand showViewCommand)
    : Preference(name)
{
    private readonly ICommand showViewCommand = showViewCommand;

    internal ICommand ShowViewCommand => showViewCommand;

    protected sealed override void RefreshValueCore() { }

    internal sealed override void ConfigureParent(Microsoft.Maui.Controls.Layout parent)
    {
        base.ConfigureParent(parent);
    }
}
