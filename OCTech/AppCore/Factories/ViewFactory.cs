/*
 * Builds a launcher tile bound to its item; tapping the tile runs the item's own Command with the
 * item as parameter.
 */
using OCTech.AppCore.Primitives;

namespace OCTech.AppCore.Factories;

public static class ViewFactory
{
    public static View FromFactory(LauncherPageItem launcherPageItem)
    {
        var view = new LauncherPageItemView { BindingContext = launcherPageItem };
        view.GestureRecognizers.Add(new TapGestureRecognizer { Command = launcherPageItem.Command, CommandParameter = launcherPageItem });
        return view;
    }
}
