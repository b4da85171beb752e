using OCTech.Mvvm.ViewModels.Logs;

namespace OBDFusion.Pages.Logs;

public sealed partial class DataLogFileDetailsPage
{
    /// <summary>
    /// The chained constructor runs InitializeComponent first, so CarouselView exists here.
    /// </summary>
    public DataLogFileDetailsPage(DataLogFileDetailsViewModel viewModel)
        : this(MapLocationProvider, MainThreadService, AppErrorService)
    {
        ViewModelObject = viewModel;
        BindingContext = viewModel;
        CarouselView.ItemsSource = viewModel.Pages;
    }

    DataLogFileDetailsViewModel ViewModel => (DataLogFileDetailsViewModel)ViewModelObject;
}
