using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;
using WelmeBex.AppCore.Interfaces;
using System.Windows.Input;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class DashboardPage : LifecycleContentPage, IToolbarManager
{
    public void AddToolbarItem(string key, ICommand command, string text)
    {
        var item = Toolbar.Items.FirstOrDefault(item => item is KeyedToolbarItem keyedToolbarItem && !string.IsNullOrEmpty(keyedToolbarItem.Key) && keyedToolbarItem.Key == key);
        if (item != null)
            return;
        Toolbar.Items.Add(new KeyedToolbarItem
        {
            Text = text,
            Command = command,
            Key = key
        });
    }

    public void RemoveToolbarItem(string key)
    {
        var item = Toolbar.Items.FirstOrDefault(item => item is KeyedToolbarItem keyedToolbarItem && !string.IsNullOrEmpty(keyedToolbarItem.Key) && keyedToolbarItem.Key == key);
        if (item == null)
            return;
        Toolbar.Items.Remove(item);
    }

    private sealed class KeyedToolbarItem : ToolbarItem
    {
        internal string Key { get; init; }
    }
}
