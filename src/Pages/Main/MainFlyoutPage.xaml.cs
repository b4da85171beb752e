/*
 * Root flyout page. It binds its view models and installs OpenLauncherPageAsync as the launcher
 * manager's way to open pages. It toggles between the flyout behavior set in XAML and
 * SplitOnLandscape, and picks the first detail page when it appears. On devices that are not
 * tablets, the swipe gesture is enabled only while log files exist.
 */
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Controls;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Resources;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Resources;
using OCTech.Utilities;
using OCTech.Utilities.Debug;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Main;

public sealed partial class MainFlyoutPage : FlyoutPage
{
    private readonly Preferences preferences;
    private readonly IServiceProvider serviceProvider;
    private readonly FlyoutLayoutBehavior defaultFlyoutBehavior;
    private readonly FlyoutLayoutBehavior secondaryFlyoutBehavior;

    public MainFlyoutPage(MainPageViewModel viewModel, IDeviceInformationService deviceInfoService, Preferences preferences, IServiceProvider serviceProvider)
    {
        InitializeComponent();
        BindingContext = viewModel;
        Flyout.BindingContext = viewModel.FlyoutPageViewModel;
        this.preferences = preferences;
        this.serviceProvider = serviceProvider;
        // Captures whatever behavior InitializeComponent set; IsFlyoutPopover and ToggleFlyoutMode
        // compare against it.
        defaultFlyoutBehavior = FlyoutLayoutBehavior;
        secondaryFlyoutBehavior = FlyoutLayoutBehavior.SplitOnLandscape;
        serviceProvider.GetRequiredService<LauncherPageManager>().OpenPage = OpenLauncherPageAsync;
        viewModel.FlyoutPageViewModel.NumberOfLogFilesChanged += (_, _) =>
        {
            if (!deviceInfoService.IsTablet)
            {
                IsGestureEnabled = viewModel.FlyoutPageViewModel.HasLogFiles;
            }
        };
    }

    internal IReadOnlyList<LauncherPageItem> MenuPageItems => serviceProvider.GetRequiredService<LauncherPageManager>().Items;

    async Task OpenLauncherPageAsync(LauncherPageItem item)
    {
        // In split mode the flyout stays presented; in popover mode it is dismissed.
        IsPresented = !IsFlyoutPopover;
        // ActivatorUtilities resolves the page's constructor dependencies from the service
        // provider.
        await Detail.Navigation.PushAsync((Page)ActivatorUtilities.CreateInstance(serviceProvider, item.GetLauncherPage()));
    }

    /// <summary>
    /// For example, with a 300-wide flyout, split mode needs a page wider than 900.
    /// </summary>
    private bool ShouldShowSplitMode => Width > Flyout.Width * 3;

    internal void ToggleFlyoutMode()
    {
        if (ShouldShowSplitMode)
        {
            FlyoutLayoutBehavior = FlyoutLayoutBehavior == defaultFlyoutBehavior ?
                secondaryFlyoutBehavior : defaultFlyoutBehavior;
        }
    }

    internal bool IsFlyoutPopover => FlyoutLayoutBehavior == defaultFlyoutBehavior;

    protected sealed override async void OnAppearing()
    {
        base.OnAppearing();
        // Yields so that page selection runs after base appearance handling has returned.
        await Task.Yield();
        // A pending launcher item takes precedence over prompting; the prompt service is optional
        // and may be absent.
        if (serviceProvider.GetRequiredService<OpenPageService>().LauncherPageLaunchItem is LauncherPageItem launcherPageItem)
        {
            SetDetailPage(launcherPageItem.GetLauncherPage());
            return;
        }
        if (serviceProvider.GetService<LaunchPageService>() is LaunchPageService service && 
            await service.ShouldPromptForStartupPage(this) is LauncherPageItem item)
        {
            SetDetailPage(item.GetLauncherPage());
        }
    }

    void SetDetailPage(Type type)
    {
        Detail = new NavigationPage(ActivatorUtilities.CreateInstance(serviceProvider, type) as Page);
        IsPresented = !IsFlyoutPopover;
    }
}
