/*
 * Extras categories page that shows the view model's products in the ProductsDisplayed list. It
 * sets the list source directly and never sets a binding context here.
 */
using OBDFusion.Pages.Common;
using OBDFusion.Services.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings.Extras;

namespace OBDFusion.Pages.Settings.Extras;

public sealed partial class ExtrasCategoriesPage : LifecycleContentPage
{
    public ExtrasCategoriesPage(ExtrasCategoriesViewModel viewModel,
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

        ProductsDisplayed.ItemsSource = viewModel.Products;

        // Header and list view share one visibility, Count > 0, recomputed only when the
        // collection changes. Until then both keep their XAML setting.
        viewModel.Products.CollectionChanged += (_, _) =>
        {
            ProductsDisplayedHeader.IsVisible =
                ProductsDisplayedListView.IsVisible =
                    viewModel.Products.Count > 0;
        };
    }
}
