using System.Windows.Input;
using OCTech.Dashboards;

namespace OCTech.AppCore.Interfaces;

/// <summary>A page whose toolbar items a view model adds and removes by key.</summary>
public interface IToolbarManager
{
    void AddToolbarItem(string key, ICommand command, string text);

    void RemoveToolbarItem(string key);
}

/// <summary>The view model of the page that shows one item in full: a dashboard page with its gauges.</summary>
public interface IItemDetailsViewModel : ILifecycleResponder
{
    void Configure(SingleDashboardPage page);
}
