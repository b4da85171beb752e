/*
 * Hosts an editor for a user-defined PID: the view-model constructor binds the page and pops it
 * from navigation when the view model raises Closed.
 */
using OBDFusion.Pages.Common;

using OCTech.Mvvm.ViewModels.Settings;
using OCTech.OBD2;

namespace OBDFusion.Pages.Settings;

public sealed partial class UserDefinedPidEditorPage : LifecycleContentPage
{
    public UserDefinedPidEditorPage()
    {
        InitializeComponent();
    }

    public UserDefinedPidEditorPage(UserDefinedPidEditorViewModel viewModel)
        : this()
    {
        BindingContext = viewModel;
        viewModel.Closed += (_, _) => Navigation.PopAsync();
    }
}
