/*
 * The binding context is set before InitializeComponent so bindings resolve against the view
 * model, and the view model's Closed event pops this page.
 */
using OCTech.Mvvm.ViewModels.Logs;

namespace OBDFusion.Pages.Logs;

public sealed partial class LogFileDetailsPage
{
    public LogFileDetailsPage(LogFileDetailsViewModel viewModel)
        : base(MapLocationProvider, MainThreadService, AppErrorService)
    {
        ViewModelObject = viewModel;
        BindingContext = viewModel;
        InitializeComponent();
        viewModel.Closed += async (_, _) => await Navigation.PopAsync();
    }
}
