/*
 * Makes the quarter-mile distance check boxes act as a single choice. When the view model's
 * SelectedDistance changes to a DistanceInterval, the matching box's border gets the selected
 * background and every other box is unchecked and given the normal background.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.Mvvm.ViewModels.Performance;
using OBDFusion.Services;
using OBDFusion.Views;

namespace OBDFusion.Pages.Performance;

public sealed partial class QuarterMileView : ContentView
{
    /// <summary>
    /// Resolved in the field initializer, so the view model exists before the constructor body
    /// subscribes to it.
    /// </summary>
    private readonly QuarterMileViewModel viewModel = StaticServiceProvider.Services!.GetRequiredService<QuarterMileViewModel>();

    public QuarterMileView()
    {
        InitializeComponent();
        BindingContext = viewModel;

        viewModel.PropertyChanged += (_, args) =>
        {
            // Other properties, and a SelectedDistance that is null or not a DistanceInterval,
            // leave the boxes unchanged.
            if (args.PropertyName != nameof(QuarterMileViewModel.SelectedDistance) || viewModel.SelectedDistance is not DistanceInterval newValue)
            {
                return;
            }

            // Only Border children whose Content is a LocalizedCheckBox are touched. The match
            // uses reference equality on BindingContext.
            foreach (var child in DistanceIntervalsLayout.Children.OfType<Border>())
            {
                if (child.Content is not LocalizedCheckBox localizedCheckBox)
                {
                    continue;
                }

                // Skip the newly selected distance so it's not changed back to unselected                
                child.Background = localizedCheckBox.BindingContext == newValue
                    ? Application.Current.Resources.TryGetValue("PerformanceTimeBackgroundSelected", out var selectedColor) ? (Color)selectedColor : Microsoft.Maui.Graphics.Colors.AliceBlue
                    : Application.Current.Resources.TryGetValue("PerformanceTimeBackground", out var color) ? (Color)color : Microsoft.Maui.Graphics.Colors.AliceBlue;

                if (localizedCheckBox.BindingContext != newValue)
                {
                    localizedCheckBox.IsChecked = false;
                }
            }
        };
    }

}
