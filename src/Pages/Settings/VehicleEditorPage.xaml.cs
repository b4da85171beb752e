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
}
