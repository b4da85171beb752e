/*
 * Binds the product view model and copies its icon into FeatureImage whenever IconImageSource
 * changes to a string. Any other value, including null, leaves the image as it was.
 */
using OBDFusion.Pages.Common;
using OCTech.AppCore.Services;
using OCTech.InAppPurchasing.Services;
using OCTech.Mvvm.ViewModels.Settings.Extras;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.Extras
{
    public partial class ExtrasProductPage : LifecycleContentPage
    {
        [Microsoft.Extensions.DependencyInjection.ActivatorUtilitiesConstructor]
        public ExtrasProductPage(ExtrasProductViewModel viewModel, IErrorService errorService,
            IInAppPurchaseService inAppPurchaseService) : base(errorService)
        {
            BindingContext = viewModel;

            viewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(viewModel.IconImageSource))
                {
                    if (viewModel.IconImageSource is string iconImageSource)
                    {
                        // The string is converted through ImageSource's implicit conversion, which
                        // treats it as a URI when it is an absolute one and as a file name
                        // otherwise.
                        FeatureImage.Source = iconImageSource;
                    }
                }
            };

            InitializeComponent();
        }
    }
}
