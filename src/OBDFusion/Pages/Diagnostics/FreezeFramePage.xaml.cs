using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Diagnostics;
namespace OBDFusion.Pages.Diagnostics;
/// <summary>
/// Page hosting a <see cref="FreezeFrameViewModel"/> to display ECU freeze frame data.
/// </summary>
public sealed partial class FreezeFramePage : LifecycleContentPage
{
    public FreezeFramePage(FreezeFrameViewModel viewModel) : base(viewModel)
    {
        // The context is assigned before the XAML loads, so its bindings find the view model as
        // soon as they are created.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
