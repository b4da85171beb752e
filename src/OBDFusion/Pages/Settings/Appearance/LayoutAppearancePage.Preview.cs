/*
 * Shows a preview of the app layout that follows the view model's navigation mode and
 * right-to-left setting. The same mode-to-width mapping runs when AppNavigationMode changes and
 * again on every size change, so the preview column and navigation widths are reapplied after
 * resizes. Right-to-left is shown by rotating the main layout around the Y axis, applied when
 * IsRTL changes and each time the page appears.
 */
using OCTech.Mvvm.ViewModels.Settings.Appearance;
using OCTech.Utilities.Services.Common;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.Appearance
{
    public sealed partial class LayoutAppearancePage : ContentPage
    {
        public LayoutAppearancePage(LayoutAppearanceViewModel viewModel)
        {
            BindingContext = viewModel;
            
            // Mobile sizes AppNavMobile, while Legacy and Laptop size AppNavLaptop. Each mode also
            // resets LeftColumn: Auto for Mobile and Legacy, a fixed 220 units for Laptop.
            viewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(viewModel.AppNavigationMode))
                {
                    if (viewModel.AppNavigationMode == AppNavigationMode.Mobile)
                    {
                        LeftColumn.Width = GridLength.Auto;
                        
                        AppNavMobile.WidthRequest = Defaults.InitialPortraitHalfWidth;
                    }
                    else if (viewModel.AppNavigationMode == AppNavigationMode.Legacy)
                    {
                        LeftColumn.Width = GridLength.Auto;
                        
                        AppNavLaptop.WidthRequest = Defaults.InitialLandscapeHalfWidth;
                    }
                    else if (viewModel.AppNavigationMode == AppNavigationMode.Laptop)
                    {
                        LeftColumn.Width = new GridLength(220);
                        
                        AppNavLaptop.WidthRequest = Defaults.InitialLandscapeWidth;
                    }
                }
                else if (e.PropertyName == nameof(viewModel.IsRTL))
                {
                    setOrientation();
                }
            };
            
            InitializeComponent();
            
            SizeChanged += OnSizeChanged;
            ConfigureRadioButtons(viewModel);
        }

        private void setOrientation()
        {
            // A 180-degree Y rotation mirrors the layout, and 0 restores it; either way the turn
            // animates over 125 milliseconds.
            if (BindingContext is LayoutAppearanceViewModel { IsRTL: true })
            {
                AppMainLayout.RotateYTo(180, 125);
            }
            else
            {
                AppMainLayout.RotateYTo(0, 125);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Reapplies the rotation on every appearance, so the preview matches IsRTL even if it
            // was not changed while the page was shown.
            setOrientation();
        }

        /// <summary>
        /// Repeats the constructor handler's mapping for the current mode; a mode not listed leaves
        /// the layout untouched.
        /// </summary>
        private void OnSizeChanged(object sender, EventArgs e)
        {
            if (BindingContext is LayoutAppearanceViewModel viewModel)
            {
                if (viewModel.AppNavigationMode == AppNavigationMode.Legacy)
                {
                    LeftColumn.Width = GridLength.Auto;

                    AppNavLaptop.WidthRequest = Defaults.InitialLandscapeHalfWidth;
                }
                else if (viewModel.AppNavigationMode == AppNavigationMode.Mobile)
                {
                    LeftColumn.Width = GridLength.Auto;

                    AppNavMobile.WidthRequest = Defaults.InitialPortraitHalfWidth;
                }
                else if (viewModel.AppNavigationMode == AppNavigationMode.Laptop)
                {
                    LeftColumn.Width = new GridLength(220);
                    
                    AppNavLaptop.WidthRequest = Defaults.InitialLandscapeWidth;
                }
            }
        }
    }
}
