using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Trips;
using OCTech.Resources;
using OCTech.Utilities;

namespace OBDFusion.Pages.Trips;

public sealed class TripMeterPage : LifecycleContentPage
{
	#region Methods

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( TripMeterPage ) );
	}

	#endregion
}
