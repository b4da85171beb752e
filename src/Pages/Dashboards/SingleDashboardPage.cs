/*
 * Shows one dashboard's gauges on an absolute layout and keeps that layout in step with the view
 * model's gauge collection. Added and removed gauges become views, and moves change their
 * stacking. Every change, resize or appearance places each gauge again from its stored landscape
 * or portrait rectangle. The view model is told when the page gains or loses focus, and the page's
 * HUD setting decides whether its background colour is applied.
 */
using System.Collections.Specialized;
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Extensions;
using OCTech.AppCore.Interfaces;
using OCTech.Dashboards.Gauges;
using OCTech.Maui.ViewModels.Dashboards;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Dashboards;

/// <summary>
/// One dashboard page: its gauges on a <see cref="DashboardLayout"/>, fed with live values while the page is shown.
/// A tap on a gauge shows its actions; the toolbar adds a display, moves the gauges, and sets the page's look.
/// </summary>
public sealed class SingleDashboardPage : ContentPage
{
    readonly OCTech.Dashboards.SingleDashboardPage page;
    readonly DashboardPageViewModel viewModel;
    readonly DashboardLayout layout;

    public SingleDashboardPage(OCTech.Dashboards.SingleDashboardPage dashboardPage, IItemDetailsViewModel itemDetailsViewModel)
    {
        page = dashboardPage;
        // The cast throws when the details view model is not a DashboardPageViewModel.
        viewModel = (DashboardPageViewModel)itemDetailsViewModel;
        // The view model is configured before its Gauges are read below.
        viewModel.Configure(page);
        layout = new DashboardLayout(this) { EmptyText = "Add a display to show a value." };
        TabContentView.Content = layout;
        Content = TabContentView;
        ToolbarItems.Add(new ToolbarItem { Text = "Add Display", Command = viewModel.AddDisplayCommand });
        ToolbarItems.Add(new ToolbarItem { Text = "Layout", Command = new Command(async () => await OpenLocationEditorAsync()) });
        ToolbarItems.Add(new ToolbarItem { Text = "Settings", Command = viewModel.SettingsCommand });
        ToolbarItems.Add(new ToolbarItem { Text = "HUD", Command = viewModel.HudCommand });
        // The gauges present now are added in collection order, and later changes arrive through
        // OnGaugesChanged.
        foreach (var gauge in viewModel.Gauges)
        {
            layout.AddView(new GaugeContainerView(gauge, viewModel.GaugeActions));
        }

        viewModel.Gauges.CollectionChanged += OnGaugesChanged;
        viewModel.PageChanged += (_, _) => ApplyPage();
        // A resize can switch between the landscape and portrait rectangles, so the gauges are
        // placed again.
        SizeChanged += (_, _) => PlaceGauges();
        ApplyPage();
    }

    public TabContentView TabContentView { get; } = new();

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // OnFocused is paired with OnLostFocus in OnDisappearing. The page settings are applied
        // again because they may have changed while the page was hidden.
        viewModel.OnFocused();
        ApplyPage();
        PlaceGauges();
    }

    protected override void OnDisappearing()
    {
        viewModel.OnLostFocus();
        base.OnDisappearing();
    }

    void ApplyPage()
    {
        layout.SetHudMode(page.IsHudMode);
        // In HUD mode the background colour is left unchanged.
        if (!page.IsHudMode)
        {
            layout.SetBackgroundColor(page.PageBackgroundColor);
        }
    }

    void OnGaugesChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // ViewOf throws when no view holds the gauge.
        var views = layout.ChildrenAsViews<GaugeContainerView>();
        GaugeContainerView ViewOf(object? gauge) => views.First(v => v.Gauge == gauge);
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                e.NewItems!.Cast<GaugeViewModel>().ToList().ForEach(g => layout.AddView(new GaugeContainerView(g, viewModel.GaugeActions)));
                break;
            // Only the first removed item is handled.
            case NotifyCollectionChangedAction.Remove:
                layout.RemoveView(ViewOf(e.OldItems![0]));
                break;
            // A move to index 0 sends the view to the back, and a move to any other index brings
            // it to the front. Reset and Replace only lead to the gauges being placed again.
            case NotifyCollectionChangedAction.Move when e.NewStartingIndex == 0:
                layout.SendViewToBack(ViewOf(e.OldItems![0]));
                break;
            case NotifyCollectionChangedAction.Move:
                layout.BringViewToFront(ViewOf(e.OldItems![0]));
                break;
        }

        PlaceGauges();
    }

    void PlaceGauges()
    {
        foreach (var view in layout.ChildrenAsViews<GaugeContainerView>())
        {
            // A square page counts as portrait.
            var location = Width > Height ? view.Gauge.GaugeConfiguration.Landscape : view.Gauge.GaugeConfiguration.Portrait;
            AbsoluteLayout.SetLayoutBounds(view, new Rect(location.X, location.Y, location.Width, location.Height));
            // With AbsoluteLayoutFlags.All, every value is a proportion of the layout. For
            // example, (0.5, 0, 0.5, 0.25) fills the right half of the top quarter.
            AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
        }

        layout.InvalidateLayout();
    }

    async Task OpenLocationEditorAsync()
    {
        // App.Services must already be set, or this throws.
        var editor = App.Services!.GetRequiredService<GaugeLocationEditorViewModel>();
        editor.Configure(page);
        await Navigation.PushAsync(new GaugeLocationEditorPage(editor, App.Services!.GetRequiredService<Preferences>()) { Title = "Layout" });
    }
}

/// <summary>Holds a dashboard's layout; while a gauge is edited it locks the swipe between dashboards.</summary>
public sealed class TabContentView : ContentView
{
    public bool WideScrollLock { get; set; }
}
