/*
 * Extras category page that lists the view model's products, setting the list source directly and
 * showing the list view only while the collection has items.
 */
using OBDFusion.Pages.Common;
using OBDFusion.Services.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings.Extras;

namespace OBDFusion.Pages.Settings.Extras;

public sealed partial class ExtrasCategoryPage : LifecycleContentPage
{
    public ExtrasCategoryPage(ExtrasCategoryViewModel viewModel,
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

        Products.ItemsSource = viewModel.Products;

        // Visibility is updated only on collection changes, so a collection that is filled at the
        // start and never changes leaves the XAML value in place.
        viewModel.Products.CollectionChanged += (_, _) =>
        {
            ProductListView.IsVisible = viewModel.Products.Count > 0;
        };
    }
}
