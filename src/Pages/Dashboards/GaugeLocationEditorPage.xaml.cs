/*
 * Switches the gauge location editor between landscape and portrait on every size change, updating
 * the view model and repositioning the named XAML elements around the action bar.
 */
using Microsoft.Maui.Controls;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.OBD2;
using OCTech.Utilities.Settings.Dashboards;

namespace OBDFusion.Pages.Dashboards;

public sealed partial class GaugeLocationEditorPage : ContentPage
{
    public GaugeLocationEditorPage(GaugeLocationEditorViewModel viewModel, IDashboardPreferences dashboardPreferences)
    {
        ViewModel = viewModel;
        BindingContext = viewModel;
        InitializeComponent();
        SizeChanged += GaugeLocationEditorPage_SizeChanged;
    }

    GaugeLocationEditorViewModel ViewModel { get; }

    private void GaugeLocationEditorPage_SizeChanged(object? sender, EventArgs e)
    {
        setIsLandscape();
    }

    private void setIsLandscape()
    {
        // Only a page wider than tall is landscape; equal sizes, including -1 by -1 before the
        // first layout, count as portrait.
        if (Width > Height)
            Dispatcher.Dispatch(() =>
            {
                ViewModel.IsPortraitLayout = false;
                ViewModel.Layout = ApplicationLayout.Landscape;
                Layout.HorizontalOptions = LayoutOptions.Start;
                Layout.VerticalOptions = LayoutOptions.Fill;
                // A negative right margin extends these views past their right edge by the action
                // bar's width.
                Galeon.Margin = new Thickness(0, 0, -ActionBar.Width, 0);
                DashboardView.Margin = new Thickness(0, 0, -ActionBar.Width, 0);
            });
        else
            Dispatcher.Dispatch(() =>
            {
                ViewModel.IsPortraitLayout = true;
                ViewModel.Layout = ApplicationLayout.Portrait;
                // Same adjustment along the bottom edge, using the action bar's height.
                Galeon.Margin = new Thickness(0, 0, 0, -ActionBar.Height);
                DashboardView.Margin = new Thickness(0, 0, 0, -ActionBar.Height);
                Layout.HorizontalOptions = LayoutOptions.Fill;
                Layout.VerticalOptions = LayoutOptions.Start;
            });
    }
}
