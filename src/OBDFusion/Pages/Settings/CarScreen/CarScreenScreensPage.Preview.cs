/*
 * Binds the screens list. Each time CurrentCarScreen changes to a CarScreenConfigurationScreen, it
 * builds a CarScreenView for that screen's id and places it in the preview host.
 */
using OBDFusion.Pages.Common;
using OBDFusion.Pages.Dashboards;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Settings.CarScreen;

public partial class CarScreenScreensPage : LifecycleContentPage
{
    public CarScreenScreensPage(CarScreenScreensViewModel viewModel, ModalCarScreenSurfaceViewModel
        screenSurfaceViewModel, IErrorService errorService) : base(errorService)
    {
        BindingContext = viewModel;

        viewModel.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(viewModel.CurrentCarScreen))
            {
                if (viewModel.CurrentCarScreen is CarScreenConfigurationScreen screen)
                {
                    // A new view is built for every selection, all sharing the one
                    // screenSurfaceViewModel. A selection that is not a
                    // CarScreenConfigurationScreen leaves the previous preview in place.
                    var carScreenView = new CarScreenView(screenSurfaceViewModel, 
                        screen.ScreenId, errorService);

                    PreviewCarScreenView.Content = carScreenView;
                }
            }
        };
        
        InitializeComponent();
    }
}
