/*
 * Lists user-defined PIDs, declaring its view model type to the lifecycle base page; monitoring
 * starts when the page appears and stops before the base disappearing logic runs.
 */
using Microsoft.Extensions.DependencyInjection;

using OBDFusion.Pages.Common;

using OCTech.Utilities;
using OCTech.Utilities.Services;

using Syncfusion.Maui.ListView;

namespace OBDFusion.Pages.Settings;

public sealed partial class UserDefinedPidsPage : LifecycleContentPage
{
    public UserDefinedPidsPage()
    {
        InitializeComponent();
        ViewModelType = typeof(OCTech.Mvvm.ViewModels.Settings.UserDefinedPidsViewModel);
    }

    /// <summary>
    /// BindingContext must already be a UserDefinedPidsViewModel when the page appears, or the cast
    /// throws.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        ((OCTech.Mvvm.ViewModels.Settings.UserDefinedPidsViewModel)BindingContext).StartMonitoring();
    }

    protected override void OnDisappearing()
    {
        ((OCTech.Mvvm.ViewModels.Settings.UserDefinedPidsViewModel)BindingContext).StopMonitoring();
        base.OnDisappearing();
    }
}
