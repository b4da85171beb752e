/*
 * Restyles the extras product page's buy button whenever the view model reports a change to
 * BuyButtonState or BuyButtonStateText. Each named state sets a fixed localized label, hands
 * viewModel.ButtonClick to SetButtonOneEventHandler and picks a background. Processing leaves the
 * button alone, and unlisted states show the view model's own text. Nothing runs the switch during
 * construction, so the button keeps its XAML look until the first notification.
 */
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using OBDFusion.Pages.Common;
using OBDFusion.Services.Interfaces;
using OBDFusion.Platforms.IOS.Utilities;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings.Extras;

namespace OBDFusion.Pages.Settings.Extras;

public sealed partial class ExtrasProductPage : LifecycleContentPage
{
    public ExtrasProductPage(ExtrasProductViewModel viewModel,
        INavigationService navigationService,
        INotificationService notificationService,
        IErrorService errorService,
        IDispatcherService dispatcherService,
        ILoggerService loggerService)
        : base(navigationService, notificationService, errorService, dispatcherService, loggerService
            , viewModel.OnTearDown
            , viewModel.OnSetup
            , viewModel.OnFocused
            , viewModel.OnLostFocus)
    {
        InitializeComponent();
        
        viewModel.PropertyChanged += (_, args) =>
        {
            switch (args.PropertyName)

            {
                // A change to either property re-reads BuyButtonState, so a new BuyButtonStateText
                // shows only in the default branch.
                case nameof(ExtrasProductViewModel.BuyButtonStateText):
                case nameof(ExtrasProductViewModel.BuyButtonState):
                    {
                        switch (viewModel.BuyButtonState)
                        {
                            // Download and Buy take solid colours from the view model, green and
                            // blue respectively.
                            case BuyButtonState.Download:
                                {
                                    SetButtonText(Strings.ResourceStrings.Download);
                                    SetButtonOneEventHandler(viewModel.ButtonClick);
                                    BuyButton.Background = viewModel.ButtonColorGreen;
                                    break;
                                }
                            case BuyButtonState.Buy:
                                {
                                    SetButtonText(Strings.ResourceStrings.Buy);
                                    SetButtonOneEventHandler(viewModel.ButtonClick);
                                    BuyButton.Background = viewModel.ButtonColorBlue;
                                    break;
                                }
                            // Purchased and Downloaded share the same Gradient(Colors.Green,
                            // Colors.Black) background and differ only in label.
                            case BuyButtonState.Purchased:
                                {
                                    SetButtonText(Strings.ResourceStrings.Purchased);
                                    SetButtonOneEventHandler(viewModel.ButtonClick);
                                    BuyButton.Background = Gradient(Colors.Green, Colors.Black);
                                    break;
                                }
                            case BuyButtonState.Downloaded:
                                {
                                    SetButtonText(Strings.ResourceStrings.Downloaded);
                                    SetButtonOneEventHandler(viewModel.ButtonClick);
                                    BuyButton.Background = Gradient(Colors.Green, Colors.Black);
                                    break;
                                }
                            // RestorePurchases uses a gold-to-black Gradient call, while BuyAgain
                            // uses the view model's ButtonColorGold value.
                            case BuyButtonState.RestorePurchases:
                                {
                                    SetButtonText(Strings.ResourceStrings.Restore_Purchases);
                                    SetButtonOneEventHandler(viewModel.ButtonClick);
                                    BuyButton.Background = Gradient(Colors.Gold, Colors.Black);
                                    break;
                                }
                            case BuyButtonState.BuyAgain:
                                {
                                    SetButtonText(Strings.ResourceStrings.Purchase_Again);
                                    SetButtonOneEventHandler(viewModel.ButtonClick);
                                    BuyButton.Background = viewModel.ButtonColorGold;
                                    break;
                                }
                            // Processing changes nothing, so the button keeps the text, handler
                            // and background of the previous state.
                            case BuyButtonState.Processing:
                                {
                                    break;
                                }
                            default:
                                {
                                    // Only this branch writes BuyButtonStateText to the button,
                                    // and it sets no handler or background.
                                    BuyButton.Text = viewModel.BuyButtonStateText;
                                    break;
                                }
                        }

                        break;
                    }
            }
        };
    }
}
