using Microsoft.Maui.Controls.Xaml;
using OBDFusion.Pages.Common;
using OCTech.Mvvm.ViewModels.Trips;

namespace OBDFusion.Pages.Trips;

public sealed class TripStatisticsPage : LifecycleContentPage
{
	#region Methods

	private void InitializeComponent()
	{
		this.LoadFromXaml( typeof( TripStatisticsPage ) );
	}

	#endregion
}
