/*
 * Binds the readiness view model to its XAML layout and passes the view model's teardown, setup,
 * focused and lost-focus methods, with the shared services, to the LifecycleContentPage base
 * constructor.
 */
using OBDFusion.Pages.Common;
using OBDFusion.Services.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Monitors;

namespace OBDFusion.Pages.Monitors;

public sealed partial class IMReadinessPage : LifecycleContentPage
{
    public IMReadinessPage(
        IMReadinessViewModel viewModel,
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
        // Assigned before InitializeComponent so the controls built from the XAML inherit the view
        // model as they are created.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
