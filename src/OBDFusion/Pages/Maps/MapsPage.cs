/*
 * OnSetup runs every time the page appears; the null check covers pages built without a view
 * model.
 */
using OCTech.Mvvm.ViewModels.Maps;

namespace OBDFusion.Pages.Maps;

public sealed partial class MapsPage
{
    readonly MapsViewModel viewModel;

    public MapsPage(MapsViewModel viewModel)
        : this()
    {
        this.viewModel = viewModel;
        BindingContext = viewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        viewModel?.OnSetup();
    }
}
