/*
 * Binds the extras categories view model. On the page's first appearance only, it awaits a store
 * item fetch and then hands the service's categories to the view model.
 */
using OBDFusion.Pages.Common;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings.Appearance;
using OCTech.Mvvm.ViewModels.Settings.Extras;
using OCTech.Utilities.Extensions;

namespace OBDFusion.Pages.Settings.Extras
{
    public partial class ExtrasCategoriesPage : LifecycleContentPage
    {
        [Microsoft.Extensions.DependencyInjection.ActivatorUtilitiesConstructor]
        public ExtrasCategoriesPage(ExtrasCategoriesViewModel viewModel, IErrorService errorService, IExtrasRequestService extrasRequestService) : base(
            errorService)
        {
            BindingContext = viewModel;

            InitializeComponent();

            this.Lifecycle().OnFirstAppear(async () =>
            {
                // Passes true here, whereas the single-category page passes false to the same
                // call.
                await extrasRequestService.FetchStoreItemDefinitions(true);

                viewModel.SetStoreItemDefinitions(extrasRequestService.Categories);
            });
        }
    }
}
