#region

using OBDFusion.Pages.Common;
using OBDFusion.Services.Interfaces;
using WelmeBex.AppCore.Services;
using WelmeBex.Mvvm.ViewModels.Monitors;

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
        InitializeComponent();
    }
}
