/*
 * Applies the chosen navigation mode as the user changes it. "Menu" switches to the hamburger menu
 * and sets page tabs to None. Any other value switches to scrollable tabs and sets them to Both.
 * The launcher page icons and titles are updated to match, and on leaving the page the mode stored
 * in AppSettings is applied again.
 */
using OCTech.AppCore;
using OCTech.AppCore.Primitives;
using OCTech.Mvvm.ViewModels.Settings.Appearance;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.Appearance;

public sealed partial class NavigationAppearancePage : ContentPage
{
    public NavigationAppearancePage(NavigationAppearanceViewModel viewModel)
    {
        SetViewModel(viewModel);
        InitializeComponent();

        viewModel.PropertyChanged += (_, args) =>
        {
            // A null MenuOrTabsMode is ignored. The comparison with "Menu" is exact and
            // case-sensitive, so any other text takes the tabs branch.
            if (args.PropertyName == nameof(NavigationAppearanceViewModel.MenuOrTabsMode) && viewModel.MenuOrTabsMode is string newValue)
            {
                if (newValue == "Menu")
                {
                    AppNavigationHelper.SetAppNavigationMode(AppNavigationMode.HamburgerMenu);

                    MenuLauncherPage.IconImageSource = "static/settingsicons/rockman.png";
                    TabsLauncherPage.IconImageSource = "largetabsicon";
                    
                    MenuLauncherPage.Title = $"{(StringExtensions.Capitalize(newValue))} {Strings.ResourceStrings.Pages}";
                    TabsLauncherPage.Title = $"{Strings.ResourceStrings.Tabs} {Strings.ResourceStrings.Pages}";
                    
                    // Tab display is written for all pages at once: None here, Both in the tabs
                    // branch.
                    AppSettings.DisplayTabsForPages.SetValue(AppPageItem.AllPages, PageTabDisplayMode.None);
                }
                else
                {
                    AppNavigationHelper.SetAppNavigationMode(AppNavigationMode.ScrollableTabs);

                    MenuLauncherPage.IconImageSource = "largemenuicon";
                    TabsLauncherPage.IconImageSource = "largetabsicon";
                    
                    MenuLauncherPage.Title = $"{Strings.ResourceStrings.Hamburger} {Strings.ResourceStrings.Menu}";
                    TabsLauncherPage.Title = $"{(StringExtensions.Capitalize(newValue))} {Strings.ResourceStrings.Pages}";
                    
                    AppSettings.DisplayTabsForPages.SetValue(AppPageItem.AllPages, PageTabDisplayMode.Both);
                }
            }
        };
    }

    protected sealed override void OnNavigatedFrom(NavigatedFromEventArgs e)
    {
        // Whatever mode the handler above applied is replaced by AppSettings.AppNavigationMode
        // before base.OnNavigatedFrom runs.
        AppNavigationHelper.SetAppNavigationMode(AppSettings.AppNavigationMode);
        HideAdView();

        base.OnNavigatedFrom(e);
    }
}
