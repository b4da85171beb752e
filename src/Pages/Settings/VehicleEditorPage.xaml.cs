/*
 * Edits a vehicle through a VehicleEditorViewModel: the close button dismisses the modal through
 * Shell, and two buttons push the supported-PIDs list built from the view model and a new
 * user-defined PIDs page onto this page's navigation.
 */
using OBDFusion.Pages.Common;

using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Utilities.VehicleManagement;

namespace OBDFusion.Pages.Settings;

public sealed partial class VehicleEditorPage : LifecycleContentPage
{
    private void CloseButtonOnClicked(object? sender, EventArgs e) => Shell.Current.Navigation.PopModalAsync();

    public VehicleEditorPage()
    {
        InitializeComponent();
    }

    public VehicleEditorPage(VehicleEditorViewModel viewModel)
        : this() => BindingContext = viewModel;

    private void SupportedPidsButtonOnClicked(object? sender, EventArgs e) =>
        Navigation.PushAsync(new SupportedPidsPage(((VehicleEditorViewModel)BindingContext).SupportedPids));

    private void UserDefinedPidsButtonOnClicked(object? sender, EventArgs e) => Navigation.PushAsync(new UserDefinedPidsPage());
}
