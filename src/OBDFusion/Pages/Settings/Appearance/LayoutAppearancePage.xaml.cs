using WelmeBex.AppCore;
using WelmeBex.Utilities.Settings;
using WelmeBex.Mvvm.ViewModels.Settings.Appearance;

// ReSharper disable RedundantNameQualifier

namespace OBDFusion.Pages.Settings.Appearance;

public sealed partial class LayoutAppearancePage : ContentPage
{
    public LayoutAppearancePage(LayoutAppearanceViewModel viewModel)
    {
        InitializeComponent();

        SizeChanged += OnSizeChanged;
        
        viewModel.PropertyChanged += (_, args) =>
        {
            if (args.PropertyName == nameof(LayoutAppearanceViewModel.AppNavigationMode))
            {
                switch (viewModel.AppNavigationMode)
                {
                    case AppNavigationMode.HamburgerMenu:
                    {
                        PortraitRadioButton.WidthRequest = 100 * (DeviceDisplay.MainDisplayInfo.Density);
                        PortraitRadioButton.HeightRequest = 200 / (DeviceDisplay.MainDisplayInfo.Density);
                        
                        LandscapeRadioButton.WidthRequest = 200 * (DeviceDisplay.MainDisplayInfo.Density);
                        LandscapeRadioButton.HeightRequest = 100 / (DeviceDisplay.MainDisplayInfo.Density);
                        
                        break;
                    }
                    case AppNavigationMode.ScrollableTabs:
                    {
                        PortraitRadioButton.WidthRequest = PortraitRadioButton.HeightRequest;
                        PortraitRadioButton.HeightRequest = PortraitRadioButton.WidthRequest;
                        
                        LandscapeRadioButton.WidthRequest = LandscapeRadioButton.HeightRequest;
                        LandscapeRadioButton.HeightRequest = LandscapeRadioButton.WidthRequest;
                        
                        break;
                    }
                }
            }
        };
    }

    private void setOrientation()
    {
        ((DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait && IsLandscape) || (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape && IsPortrait)
            ? Shell.Current.CurrentPage.Navigation.NavigationStack.LastOrDefault()
            : Shell.Current.CurrentPage)
        ?.SendBackButtonPressed();
    }

    protected sealed override void OnAppearing()
    {
        base.OnAppearing();

        setOrientation();
    }

    private void OnSizeChanged(object sender, EventArgs e)
    {
        setOrientation();
    }
}
