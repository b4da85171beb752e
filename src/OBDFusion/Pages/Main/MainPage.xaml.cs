/*
 * Drives the main menu page. On each appearance it may schedule startup prompts and sends an
 * analytics event with how long the page has existed. Changes raised by the view model switch a
 * dark radial overlay and a user background image on or off. They also run a rotate-out transition
 * when a data log is opened as a file. Size changes hand the page dimensions to the view model for
 * orientation handling.
 */
using System.ComponentModel;
using Microsoft.AppCenter.Analytics;
using Microsoft.Maui.Controls.Shapes;
using OBDFusion.Services;
using OCTech.Dashboards.Primitives;
using OCTech.Maui.Services.Utilities;
using OCTech.Maui.ViewModels.Dashboards;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.Mvvm.ViewModels.Logs.DataLogging;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Mvvm.Converters;
using OCTech.Mvvm.Messages;
using OCTech.OBD2.Primitives;
using OCTech.OBD2.Primitives.Messages;
using OCTech.Resources;

namespace OBDFusion.Pages.Main;

/// <summary>
///     The App main menu
/// </summary>
public sealed partial class MainPage : ContentPage
{
    /// <summary>
    /// Records that the dark overlay was shown, so hiding it later notifies theme listeners exactly
    /// once.
    /// </summary>
    bool _isBlindingDarkAffectingPreviousContent;

    /// <summary>
    /// Captured when the page object is created, so the time reported on each appearance counts
    /// from construction, not from that appearance.
    /// </summary>
    readonly long OpenedAtTicks = DateTime.Now.Ticks;

    /// <summary>
    ///     Initialize, with property binding
    /// </summary>
    /// <param name="viewModel"></param>
    public MainPage(MainPageViewModel viewModel)
    {
        InitializeComponent();

        // The view model calls this page's handler for its property changes.
        viewModel.SetPropertyChangedHandler(ViewModelOnPropertyChanged);

        SizeChanged += MainPage_SizeChanged;
    }

    /// <summary>
    ///     Kick off notification messages when we are fully loaded
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void OnLoaded(object sender, EventArgs e)
    {
        var viewModel = (MainPageViewModel)BindingContext;
        viewModel.OnLoaded();
    }

    protected sealed override void OnAppearing()
    {
        base.OnAppearing();

        var viewModel = (MainPageViewModel)BindingContext;

        // If the menu is not running yet, the method passes itself to device detection as the
        // callback, so it runs again once detection finishes. When the menu is running, the
        // telemetry caution is shown only if no timed alert is pending.
        async void showOrDismiss()
        {
            if (viewModel.IsMenuRunning)
            {
                if (viewModel.CurrentTimedAlert == null)
                {
                    await viewModel.ShowVehicleTelemetryCautionAsync(this);
                }

                return;
            }

            await viewModel.DeviceOptionsHelper.ExecuteAfterDeviceDetectionAsync(
                showOrDismiss,
                "If you wish to modify your device and port selection, click OK now",
                false);
        }

        if (viewModel.ShowUsageMessages)
        {
            // The prompts are deferred by 100 ms and only scheduled when usage messages are
            // enabled.
            Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(100), showOrDismiss);
        }

        int minutesApplicationInUse;
        try
        {
            // The cast truncates: 59.9 minutes becomes 59. Any failure in the calculation falls
            // back to 0.
            minutesApplicationInUse = (int)new TimeSpan(DateTime.Now.Ticks - OpenedAtTicks).TotalMinutes;
        }
        catch
        {
            minutesApplicationInUse = 0;
        }

        //Limit to 300 minutes
        Analytics.TrackEvent("Main Menu Window Time Open (min)", new Dictionary<string, string>
        {
            { "Minutes", Math.Min(300, minutesApplicationInUse).ToString() }
        });
    }

    void MainPage_SizeChanged(object sender, EventArgs e)
    {
        setGridOrientation();
    }


    void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(IHasForegroundProperties.Background))
        {
            //Do this in code instead of XAML so we only create/destroy on-demand instead of all the time
            if (VehicleDevice.DefaultThemeState == AppTheme.Dark)
            {
                // The brush is rebuilt and stored under the resource key on every Background
                // change while the default theme is dark.
                var resource = new RadialGradientBrush
                {
                    Radius = 1.1f,
                    Center = new Point(0.5f, 0f),
                    GradientStops =
                    [
                        new GradientStop(Colors.Transparent.WithAlpha(0.25f),
                            0),
                        new GradientStop(Colors.Black.WithAlpha(0.95f), 0.8f),
                        new GradientStop(Colors.Black.WithAlpha(0.85f), 1)
                    ]
                };
                Resources["BlindingDarkBackground"] = resource;
            }

            var viewModel = (MainPageViewModel)BindingContext;

            var hasCriticalErrors = viewModel.HasCriticalDataLogProblems;
            // The overlay shows only when the theme is dark, the view model has no background of
            // its own, and no critical data-log problems exist.
            if (VehicleDevice.DefaultThemeState == AppTheme.Dark && viewModel.Background == null && !hasCriticalErrors)
            {
                //Nav pages might enable/disable this dark pattern, and can disrupt it if all of the views don't get it
                _isBlindingDarkAffectingPreviousContent = true;
                BlindingDarkBackground.IsVisible = true;
            }
            else
            {
                //If it was enabled, then we need to ensure all views get it, and disable it
                if (_isBlindingDarkAffectingPreviousContent)
                {
                    // Leaving overlay mode pushes the current theme state to all listeners and
                    // clears the flag, so the next hide does not notify again.
                    VehicleDevice.NotifyAllApThemeStateChanged(VehicleDevice.DefaultThemeState == AppTheme.Dark);
                    _isBlindingDarkAffectingPreviousContent = false;
                }

                BlindingDarkBackground.IsVisible = false;
            }
        }
        else if (e.PropertyName == nameof(MainPageViewModel.BackgroundImage))
        {
            var viewModel = (MainPageViewModel)BindingContext;

            // A null or empty path hides the user image. Any other value is loaded as a file path.
            if (string.IsNullOrEmpty(viewModel.BackgroundImage))
            {
                BackgroundUserImage.IsVisible = false;
            }
            else
            {
                BackgroundUserImage.IsVisible = true;
                BackgroundUserImage.Source = ImageSource.FromFile(viewModel.BackgroundImage);
            }
        }
        else if (e.PropertyName == nameof(IHasDataLogging.OpenedDataLoggingAsFile))
        {
            const long animationDurationMS = 700;

            // The transition runs only when the binding context is a playback view model. Other
            // contexts ignore this property.
            if (BindingContext is DataLoggingPlaybackViewModel viewModel)
            {
                if (viewModel.OpenedDataLoggingAsFile)
                {
                    // On the dispatcher, the transitional frame gets a 700 ms Y-rotation and takes
                    // over the current main content so that content animates out.
                    Application.Current!.Dispatcher.Dispatch(() =>
                    {
                        TransitionoryContentHostFrame.Transitions = new TransitionCollection
                        {
                            new RotationYTransition
                            {
                                Easing = Easing.SinIn,
                                Duration = TimeSpan.FromMilliseconds(animationDurationMS),
                                EndRotationY = 90
                            }
                        };

                        TransitionoryContentHostFrame.Content = MainContentHostFrame.Content;
                    });


                    // The cleanup waits 800 ms (700 plus 100), so it runs after the rotation
                    // finishes. It clears the transitions and hides both frames.
                    Dispatcher.DispatchDelayed(
                        TimeSpan.FromMilliseconds(animationDurationMS + 100),
                        () =>
                        {
                            TransitionoryContentHostFrame.Transitions.Clear();
                            MainContentHostFrame.IsVisible = false;
                            TransitionoryContentHostFrame.IsVisible = false;
                        });
                }
                else
                {
                    // On closing, both frames are shown again at once. The transitional frame is
                    // hidden 5 ms later, after the main frame is back.
                    Dispatcher.DispatchDelayed(TimeSpan.FromMilliseconds(5),
                        () => { TransitionoryContentHostFrame.IsVisible = false; });
                    MainContentHostFrame.IsVisible = true;
                    TransitionoryContentHostFrame.IsVisible = true;
                }
            }
        }
    }

    void setGridOrientation()
    {
        var viewModel = (MainPageViewModel)BindingContext;

        // The view model chooses the orientation image from the page's current width and height.
        viewModel.HandleOrientationImage(Width, Height);
    }
}
