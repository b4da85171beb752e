/*
 * Lays out the flyout menu. The menu's item list comes from the owning flyout page, and tapping an
 * item runs that item's command. On devices other than phones it also shows a button that toggles
 * the flyout's display mode. The button's image is kept in step with whether the flyout is docked.
 * The owning page uses the internal methods to hide or initialise the button and to signal a title
 * change.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Shapes;
using OBDFusion.Services;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Primitives;
using OCTech.Dashboards.Primitives;
using OCTech.Maui.Services.Utilities;
using OCTech.Mvvm.ViewModels.Main;
using OCTech.Mvvm.ViewModels.Logs.DataLogging;
using OCTech.Mvvm.Converters;
using OCTech.Mvvm.Messages;
using OCTech.OBD2.Interfaces;
using OCTech.OBD2.Primitives;
using OCTech.OBD2.Primitives.Messages;
using OCTech.Resources;
using OCTech.Resources.Images;

namespace OBDFusion.Pages.Main;

/// <summary>
///     Flyout view of the main menu options
/// </summary>
public sealed partial class MainFlyoutMenuPage : ContentPage
{
    public MainFlyoutMenuPage(MainPageViewModel viewModel, MainFlyoutPage flyout)
    {
        InitializeComponent();

        //"Use" the fonts here so the system doesn't change the font names as "unused" during maintenance
        var attemptToApplyFont1 = LocalizedFontResources.MarquisDoodle;
        var attemptToApplyFont2 = LocalizedFontResources.Chalk;
        var attemptToApplyFont3 = LocalizedFontResources.FjallaOne;

        //Cannot reference the flyout menu items directly as they cannot be named in XAML
        MainMenuPageItems.ItemsSource = flyout.MenuPageItems;
    }

    /// <summary>
    /// The toggle button exists only on non-phone idioms. Every method that touches
    /// toggleFlyoutImage checks this first.
    /// </summary>
    bool FlyoutStateImageButtonVisible => DeviceInfo.Current.Idiom != DeviceIdiom.Phone;

    /// <summary>
    /// If the parent is not a MainFlyoutPage, the null-conditional call makes a toggle a no-op.
    /// </summary>
    Action FlyoutTogglingDelegate => () => (Parent as MainFlyoutPage)?.ToggleFlyoutMode();

    /// <summary>
    /// True only when the parent is a MainFlyoutPage shown as a fixed pane rather than a popover.
    /// </summary>
    bool FlyoutIsPresented => Parent is MainFlyoutPage { IsFlyoutPopover: false };

    internal void HideFlyoutStateImage()
    {
        if (FlyoutStateImageButtonVisible)
        {
            // Besides hiding the image, this disconnects its handler and shrinks it to zero size,
            // so it takes no layout space.
            toggleFlyoutImage.IsVisible = false;
            toggleFlyoutImage.Handler?.DisconnectHandler();
            toggleFlyoutImage.WidthRequest = 0;
            toggleFlyoutImage.HeightRequest = 0;
        }
    }

    internal void InitializeFlyoutStateImage(bool imageMaximized)
    {
        if (FlyoutStateImageButtonVisible)
        {
            toggleFlyoutImage.IsVisible = true;
            // Passing force makes the image source be set even if it already matches, so the first
            // display always assigns a source.
            setFlyoutStateImage(imageMaximized, true);
        }
    }

    void setFlyoutStateImage(bool imageMaximized, bool force)
    {
        if (!FlyoutStateImageButtonVisible)
        {
            return;
        }

        // A hidden image, for example after HideFlyoutStateImage, is left untouched.
        if (!toggleFlyoutImage.IsVisible)
        {
            return;
        }

        if (imageMaximized)
        {
            // Unless forced, the source is reassigned only when it differs. For example, a
            // maximized state whose image already shows HideMark returns here.
            if (!force && toggleFlyoutImage.Source is FileImageSource { File: FlyoutImageFiles.HideMark })
            {
                return;
            }

            toggleFlyoutImage.Source = FlyoutImageFiles.HideMark;
        }
        else
        {
            if (!force && toggleFlyoutImage.Source is FileImageSource { File: FlyoutImageFiles.ShowMark })
            {
                return;
            }

            toggleFlyoutImage.Source = FlyoutImageFiles.ShowMark;
        }
    }

    void ToggleFlyout_Clicked(object sender, EventArgs e)
    {
        // The toggle must run before FlyoutIsPresented is read, so the image reflects the new mode
        // rather than the old one.
        FlyoutTogglingDelegate();

        setFlyoutStateImage(FlyoutIsPresented, false);
    }

    internal void NotifyTitleChanged()
    {
        // Raises the change for Title so bindings re-read it.
        OnPropertyChanged(nameof(Title));
    }

    async void OnLauncherPageItemTapped(object sender, TappedEventArgs e)
    {
        // IsBusy blocks a second tap from starting another command during the awaited delay.
        if (sender is LauncherPageItemView view && !IsBusy)
        {
            IsBusy = true;

            await Task.Delay(50);

            // The binding context must be a MauiMainPageViewModel; any other type makes this cast
            // throw.
            var viewModel = (MauiMainPageViewModel)BindingContext;
            if (viewModel.ShowUsageMessages)
            {
                viewModel.IncrementMenuItemUseMessageCounter();
            }

            // The tapped item is passed as the parameter to its own command.
            view.LauncherPageItem.Command.Execute(view.LauncherPageItem);

            IsBusy = false;
        }
    }
}
