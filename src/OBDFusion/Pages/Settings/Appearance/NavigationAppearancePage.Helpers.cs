/*
 * Helpers that set the page's binding context and hide the ad view, skipping the hide when AdView
 * is null.
 */
using OCTech.Mvvm.ViewModels.Settings.Appearance;

namespace OBDFusion.Pages.Settings.Appearance
{
	public partial class NavigationAppearancePage : ContentPage
	{
		private void SetViewModel(NavigationAppearanceViewModel viewModel)
		{
			BindingContext = viewModel;
		}
		
		private void HideAdView()
		{
			if (AdView != null)
				AdView.IsVisible = false;
		}
	}
}
