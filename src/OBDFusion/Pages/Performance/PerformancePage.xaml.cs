using System.Diagnostics;
using WelmeBex.Mvvm.ViewModels.Performance;
using OBDFusion.Pages.Common;
using WelmeBex.AppCore.Services;
using OBDFusion.Services.Interfaces;
using OBDFusion.Views;

namespace OBDFusion.Pages.Performance;

public sealed partial class PerformancePage : LifecycleContentPage
{
    public View SelectedView { get; set; }

    /// <summary>
    ///     Sets the selected view orientation based on device orientation.
    /// </summary>
    private void setViewOrientation()
    {
        SelectedView =
            IsLandscape && DeviceDisplay.MainDisplayInfo.Orientation is DisplayOrientation.Landscape ||
            IsPortrait && DeviceDisplay.MainDisplayInfo.Orientation is DisplayOrientation.Portrait
                ? QuarterMileView
                : DeltaSpeedView;
    }
    
    protected sealed override void OnAppearing()
    {
        Debug.WriteLine("Page is Appearing : " + GetType().FullName);

        setViewOrientation();
    }
    
    protected sealed override void OnDisappearing()
    {
        Debug.WriteLine("Page is Disappearing : " + GetType().FullName);

        var navStack = Shell.Current?.Navigation?.NavigationStack;
        var lastPage = navStack?.LastOrDefault();

        if (lastPage?.GetType() != typeof(QuarterMileDetailsPage)
            && lastPage?.GetType() != typeof(PerformancePage)
            && lastPage?.GetType() != typeof(SplitSpeedHistoryPage)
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
        SelectedView = e.SelectedIndex == 1 ? DeltaSpeedView : QuarterMileView;
    }
}
