using System.Windows.Input;
using OCTech.Dashboards;

namespace OCTech.AppCore.Interfaces;

/// <summary>A page whose toolbar items a view model adds and removes by key.</summary>
public interface IToolbarManager
{
    /// <summary>Adds an item, unless one with the key is there.</summary>
    void AddToolbarItem(string key, ICommand command, string text);

    /// <summary>Removes the item with the key.</summary>
    void RemoveToolbarItem(string key);
}

/// <summary>The view model of the page that shows one item in full: a dashboard page with its gauges.</summary>
public interface IItemDetailsViewModel : ILifecycleResponder
{
    /// <summary>Sets the dashboard page to show.</summary>
    void Configure(SingleDashboardPage page);
}
