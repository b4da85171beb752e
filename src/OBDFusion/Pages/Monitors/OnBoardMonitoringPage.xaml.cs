/*
 * Shows the on-board monitoring view model and opens the results page for the test row the user
 * taps. The view model's lifecycle methods and the services go to the LifecycleContentPage base.
 */
#region

using OBDFusion.Pages.Common;
using OBDFusion.Services.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Monitors;

#endregion

namespace OBDFusion.Pages.Monitors;

public sealed partial class OnBoardMonitoringPage : LifecycleContentPage
{
    public OnBoardMonitoringPage(
        OnBoardMonitoringViewModel viewModel,
        INavigationService navigationService,
        INotificationService notificationService,
        IErrorService errorService,
        IDispatcherService dispatcherService,
        ILoggerService loggerService)
        : base(navigationService, notificationService, errorService, dispatcherService, loggerService
            , viewModel.OnTearDown
            , viewModel.OnSetup
            , viewModel.OnFocused
            , viewModel.OnLostFocus)
    {
        BindingContext = viewModel;
        InitializeComponent();
        Tests.SelectionChanged += async (_, e) =>
        {
            // Clearing the selection lets the same row be tapped again. It also raises
            // SelectionChanged again with an empty selection, which fails the pattern below, so
            // that second event navigates nowhere.
            Tests.SelectedItem = null;
            // Only a MonitorTestRow whose Test is non-null leads to navigation.
            if (e.CurrentSelection.FirstOrDefault() is MonitorTestRow { Test: { } test })
            {
                await navigationService.Diagnostic.ShowMonitorTestResults(test);
            }
        };
    }
}
