using OCTech.Mvvm.ViewModels.Settings.Appearance;

namespace OBDFusion.Pages.Settings.Appearance
{
	public partial class NavigationAppearancePage : ContentPage
	{
		public NavigationAppearancePage(NavigationAppearanceViewModel viewModel)
		{
			BindingContext = viewModel;

			InitializeComponent();
		}
		
		protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
		{
			if (AdView != null)
				AdView.IsVisible = false;
		}
	}
}
