/*
 * Sizes the portrait and landscape layout preview radio buttons to match the navigation mode the
 * view model reports, reacting to each AppNavigationMode change notification.
 */
using OCTech.AppCore;
using OCTech.Utilities.Settings;
using OCTech.Mvvm.ViewModels.Settings.Appearance;

// ReSharper disable RedundantNameQualifier

namespace OBDFusion.Pages.Settings.Appearance;

public sealed partial class LayoutAppearancePage : ContentPage
{
    private void ConfigureRadioButtons(LayoutAppearanceViewModel viewModel)
    {
        viewModel.PropertyChanged += (_, args) =>
        {
            if (args.PropertyName == nameof(LayoutAppearanceViewModel.AppNavigationMode))
            {
                switch (viewModel.AppNavigationMode)
                {
                    case AppNavigationMode.HamburgerMenu:
                    {
                        // Sizes are multiplied by the display density. At density 2 the portrait
                        // button becomes 200 wide by 400 high, and the landscape one 400 by 200.
                        PortraitRadioButton.WidthRequest = 100 * (DeviceDisplay.MainDisplayInfo.Density);
                        PortraitRadioButton.HeightRequest = 200 * (DeviceDisplay.MainDisplayInfo.Density);
                        
                        LandscapeRadioButton.WidthRequest = 200 * (DeviceDisplay.MainDisplayInfo.Density);
                        LandscapeRadioButton.HeightRequest = 100 * (DeviceDisplay.MainDisplayInfo.Density);
                        
                        break;
                    }
                    // Each button's width and height are swapped rather than set, so the result
                    // depends on the previous sizes. Two ScrollableTabs notifications in a row
                    // restore the earlier shape, and other modes change nothing.
                    case AppNavigationMode.ScrollableTabs:
                    {
                        (PortraitRadioButton.WidthRequest, PortraitRadioButton.HeightRequest) = (PortraitRadioButton.HeightRequest, PortraitRadioButton.WidthRequest);
                        
                        (LandscapeRadioButton.WidthRequest, LandscapeRadioButton.HeightRequest) = (LandscapeRadioButton.HeightRequest, LandscapeRadioButton.WidthRequest);
                        
                        break;
                    }
                }
            }
        };
    }
}
