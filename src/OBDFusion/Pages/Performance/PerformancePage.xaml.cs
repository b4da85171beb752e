/*
 * Switches the performance page between the quarter-mile and delta speed views. Until the user
 * picks a segment, the visible view depends on whether the page's shape matches the device
 * orientation, checked again on appearing and on each size change. After a pick, that choice
 * stays. When the page disappears, StopMonitorCommand runs unless the top page is a details or
 * performance page or a PID monitoring permission command is active.
 */
using System.Diagnostics;
using OCTech.Mvvm.ViewModels.Performance;
using OBDFusion.Pages.Common;
using OCTech.AppCore.Services;
using OBDFusion.Views;

namespace OBDFusion.Pages.Performance;

public sealed partial class PerformancePage : LifecycleContentPage
{
    private readonly PerformanceViewModel viewModel;
    /// <summary>
    /// Null until the user picks a segment. Once set, it overrides the orientation rule in
    /// setViewOrientation.
    /// </summary>
    private View? chosenView;

    public PerformancePage(PerformanceViewModel viewModel) : base(viewModel)
    {
        this.viewModel = viewModel;
        InitializeComponent();
        Segments.ItemsSource = [new PerformanceViewItem(viewModel, () => "Quarter Mile"), new PerformanceViewItem(viewModel, () => "Delta Speed")];
    }

    private bool IsLandscape => Width > Height;

    /// <summary>
    /// A square page counts as portrait and never as landscape.
    /// </summary>
    private bool IsPortrait => Height >= Width;

    public View SelectedView
    {
        // When both views are hidden, the getter still reports DeltaSpeedView. Setting any other
        // view hides both.
        get => QuarterMileView.IsVisible ? QuarterMileView : DeltaSpeedView;
        set => (QuarterMileView.IsVisible, DeltaSpeedView.IsVisible) = (value == QuarterMileView, value == DeltaSpeedView);
    }

    /// <summary>
    ///     Sets the selected view orientation based on device orientation.
    /// </summary>
    private void setViewOrientation()
    {
        // Example: an 800×400 page with the display in landscape shows QuarterMileView, and the
        // same page with the display in portrait shows DeltaSpeedView.
        SelectedView = chosenView ?? (
            IsLandscape && DeviceDisplay.MainDisplayInfo.Orientation is DisplayOrientation.Landscape ||
            IsPortrait && DeviceDisplay.MainDisplayInfo.Orientation is DisplayOrientation.Portrait
                ? (View)QuarterMileView
                : DeltaSpeedView);
    }
    
    protected sealed override void OnAppearing()
    {
        Debug.WriteLine("Page is Appearing : " + GetType().FullName);

        setViewOrientation();
    }
    
    protected sealed override void OnDisappearing()
    {
        Debug.WriteLine("Page is Disappearing : " + GetType().FullName);

        var navStack = Navigation?.NavigationStack;
        var lastPage = navStack?.LastOrDefault();

        // With a null or empty navigation stack, lastPage is null and both type checks pass, so
        // the stop still runs unless the permission command is active.
        if (lastPage?.GetType() != typeof(QuarterMileDetailsPage)
            && lastPage?.GetType() != typeof(PerformancePage)
            && viewModel.CurrentOBDCommand is not SetPIDMonitoringPermissionsCommand { IsActive: true })
        {
            viewModel.StopMonitorCommand.Execute(null);
        }
    }

    private void PerformancePage_SizeChanged(object sender, EventArgs e)
    {
        setViewOrientation();
    }

    private void SegmentedView_SelectedSegmentChanged(object sender, SelectedSegmentChangedEventArgs e)
    {
        // Index 1 is the second item, "Delta Speed". Any other index selects QuarterMileView.
        SelectedView = chosenView = e.SelectedIndex == 1 ? DeltaSpeedView : QuarterMileView;
    }
}
