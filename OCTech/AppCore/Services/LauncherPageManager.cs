/*
 * Base class that collects launcher entries; each entry's command invokes the OpenPage callback
 * set by the owner.
 */
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Primitives;

namespace OCTech.AppCore.Services;

public abstract class LauncherPageManager
{
    readonly List<LauncherPageItem> items = new();

    public IReadOnlyList<LauncherPageItem> Items => items;

    public Func<LauncherPageItem, Task>? OpenPage { get; set; }

    protected LauncherPageItem Add(string title, string icon, Type pageType)
    {
        // The variable is declared first so the command lambda can refer to the finished item. By
        // the time the command runs, the item has been assigned. If OpenPage is unset, the command
        // completes without doing anything.
        LauncherPageItem? item = null;
        item = new LauncherPageItem(title, icon, pageType, new AsyncRelayCommand(() => OpenPage?.Invoke(item!) ?? Task.CompletedTask));
        items.Add(item);
        return item;
    }
}
