/*
 * Binds one extras category's view model. On first appearance only, it awaits a store item fetch
 * with false and then gives the view model both the categories and the products.
 */
using OBDFusion.Pages.Common;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings.Extras;
using OCTech.Utilities.Extensions;

namespace OBDFusion.Pages.Settings.Extras
{
    public partial class ExtrasCategoryPage : LifecycleContentPage
    {
        [Microsoft.Extensions.DependencyInjection.ActivatorUtilitiesConstructor]
        public ExtrasCategoryPage(ExtrasCategoryViewModel viewModel, IErrorService errorService, IExtrasRequestService extrasRequestService) : base(
            errorService)
        {
            BindingContext = viewModel;

            InitializeComponent();

            this.Lifecycle().OnFirstAppear(async () =>
            {
                await extrasRequestService.FetchStoreItemDefinitions(false);

                // Runs only after the awaited fetch completes, so the view model receives the
                // lists as the service holds them after that fetch.
                viewModel.SetStoreItemDefinitions(extrasRequestService.Categories, extrasRequestService.Products);
            });
        }
    }
}
