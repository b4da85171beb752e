/*
 * Keeps the car screen page's enable and mirror buttons in step with the view model. A pairing or
 * connection change calls PopPageOnConnectToCarScreen when both hold and sets whether the enable
 * button is usable. A mirroring change swaps the mirror button's text and colour. Both updates
 * also run once at the end of the constructor, so the buttons match the initial state.
 */
using OBDFusion.Pages.Common;
using OBDFusion.Services.Interfaces;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Settings.CarScreen;

public sealed partial class CarScreenPage : LifecycleContentPage
{
    public CarScreenPage(
        CarScreenViewModel viewModel,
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
        BindingContext = viewModel;
        InitializeComponent();

        viewModel.PropertyChanged += (_, args) =>
        {
            switch (args.PropertyName)
            {
                // Either property runs the same check, because both must be true before
                // PopPageOnConnectToCarScreen is called.
                case nameof(CarScreenViewModel.IsPaired) or nameof(CarScreenViewModel.IsConnectedToCarScreen):
                {
                    OnPairChanged();
                    break;
                }
                case nameof(CarScreenViewModel.IsMirroring):
                {
                    OnIsMirroringChanged();
                    break;
                }
            }
        };

        void OnPairChanged()
        {
            if (viewModel.IsPaired && viewModel.IsConnectedToCarScreen)
            {
                PopOnTimeoutOrConnectToCarScreen.PopPageOnConnectToCarScreen(viewModel);
            }

            // The enable button is usable only while not paired, whatever the connection state.
            EnableCarScreenButton.IsEnabled = !viewModel.IsPaired;
        }

        void OnIsMirroringChanged()
        {
            MirrorButton.Text = viewModel.IsMirroring ? Strings.ResourceStrings.CarScreenMirrorButtonOff_Text : Strings.ResourceStrings.CarScreenMirrorButton_Text;
            MirrorButton.BackgroundColor = viewModel.IsMirroring ? Application.Current.ColorFromResources("Mirroring") : Application.Current.ColorFromResources("DefaultButtonBackground");
        }

        // The local functions are declared after the subscription but must also run here. Without
        // these calls the buttons would show their XAML defaults until the first notification.
        OnPairChanged();
        OnIsMirroringChanged();
    }
}
