using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Primitives;

namespace OCTech.AppCore.Services;

/// <summary>Builds the main-menu entries. An app's subclass adds one entry per page it offers; the host decides how a page opens.</summary>
public abstract class LauncherPageManager
{
    readonly List<LauncherPageItem> items = new();

    public IReadOnlyList<LauncherPageItem> Items => items;

    public Func<LauncherPageItem, Task>? OpenPage { get; set; }

    protected LauncherPageItem Add(string title, string icon, Type pageType)
    {
        LauncherPageItem? item = null;
        item = new LauncherPageItem(title, icon, pageType, new AsyncRelayCommand(() => OpenPage?.Invoke(item!) ?? Task.CompletedTask));
        items.Add(item);
        return item;
    }
}
