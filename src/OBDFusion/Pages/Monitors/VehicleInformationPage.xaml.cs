/*
 * Shows vehicle information bound to the view model it receives.
 */
using OBDFusion.Pages.Common;
using OCTech.AppCore.Interfaces;
using OCTech.Mvvm.ViewModels.Monitors;
using OCTech.OBD2.Interfaces;
using OCTech.OBD2.Primitives;

namespace OBDFusion.Pages.Monitors;

/// <summary>
///     Display the vehicle information
/// </summary>
public sealed partial class VehicleInformationPage : LifecycleContentPage
{
    /// <summary>
    ///     Initialize
    /// </summary>
    public VehicleInformationPage(VehicleInformationViewModel viewModel) : base(viewModel)
    {
        // Setting the context before InitializeComponent lets XAML bindings resolve against this
        // view model from the start.
        BindingContext = viewModel;
        InitializeComponent();
    }
}
