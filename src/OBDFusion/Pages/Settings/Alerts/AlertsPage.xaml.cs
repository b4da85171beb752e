/*
 * Binds the alerts view model before building the XAML and passes the error service to the
 * lifecycle-aware base page.
 */
using OBDFusion.Pages.Common;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings.Alerts;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.Alerts;

public partial class AlertsPage : LifecycleContentPage
{
	public AlertsPage(AlertsViewModel viewModel, IErrorService errorService) : base(errorService)
	{
		BindingContext = viewModel;
		
		InitializeComponent();
	}
}
