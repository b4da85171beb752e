/*
 * Lets the dashboard view model manage this page's toolbar. The constructor binds the view model
 * and registers the page as its toolbar manager, so the view model can add or remove items by key.
 * Each appearance notifies the view model and may open the tutorial page modally.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;
using OCTech.AppCore.Interfaces;
using OCTech.Mvvm.ViewModels.Dashboards;
using System.Windows.Input;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class DashboardPage : LifecycleContentPage, IToolbarManager
{
    readonly DashboardViewModel viewModel;

    public DashboardPage(DashboardViewModel viewModel)
        : base(viewModel)
    {
        this.viewModel = viewModel;
        BindingContext = viewModel;
        InitializeComponent();
        viewModel.SetToolbarManager(this);
    }

    DashboardPage Toolbar => this;

    IList<ToolbarItem> Items => ToolbarItems;

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        viewModel.OnFocused();
        if (viewModel.ShowTutorial)
        {
            viewModel.TutorialShown();
            // ActivatorUtilities fills the tutorial page's constructor parameters from the app's
            // service provider.
            await Navigation.PushModalAsync(ActivatorUtilities.CreateInstance<DashboardTutorialPage>(App.Services!));
        }
    }

    public void AddToolbarItem(string key, ICommand command, string text)
    {
        // Only keyed items with a non-empty key can match, so a null or empty key never finds a
        // duplicate and every such call adds another item.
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
        /// <summary>
        /// Optional and init-only; the items built in AddToolbarItem always set it.
        /// </summary>
        internal string Key { get; init; }
    }
}
