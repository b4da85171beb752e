/*
 * Toolbar items are added and removed by a caller-chosen key; item details view models are
 * configured with a dashboard page.
 */
using System.Windows.Input;
using OCTech.Dashboards;

namespace OCTech.AppCore.Interfaces;

public interface IToolbarManager
{
    void AddToolbarItem(string key, ICommand command, string text);

    void RemoveToolbarItem(string key);
}

public interface IItemDetailsViewModel : ILifecycleResponder
{
    void Configure(SingleDashboardPage page);
}
