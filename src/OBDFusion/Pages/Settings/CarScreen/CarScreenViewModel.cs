/*
 * Backs the main car screen settings page: the on/off options for user-initiated actions,
 * connection state, mock and simulated car screen switches, and navigation to the screen list. All
 * action options write into the service's shared configuration and run one callback that saves the
 * active configuration through the service. Connection changes from the service are marshalled to
 * the main thread before bindings and the configure command refresh. OnTearDown removes the
 * connection subscription made in the constructor.
 */
using CommunityToolkit.Mvvm.Input;
using OBDFusion.Platforms.iOS;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.ViewModels;

namespace OBDFusion.Pages.Settings.CarScreen;

public sealed class CarScreenViewModel : ObservableViewModel, ILifecycleResponder
{
    private readonly ICarScreenService carScreenService;

    private readonly INavigationService navigationService;

    private readonly IErrorService errorService;

    private readonly List<CarScreenActionOption> availableActions;

    private AsyncRelayCommand configureScreensCommand;

    public CarScreenViewModel(ICarScreenService carScreenService, INavigationService navigationService, IErrorService errorService)
    {
        this.carScreenService = carScreenService;
        this.navigationService = navigationService;
        this.errorService = errorService;

        // All five options share one configuration object, so toggling any of them changes the
        // same data that the next save sends.
        availableActions =
        [
            new CarScreenActionOption(UserInitiatedAction.DriveRecord, carScreenService.Configuration, Changed),
            new CarScreenActionOption(UserInitiatedAction.PauseResume, carScreenService.Configuration, Changed),
            new CarScreenActionOption(UserInitiatedAction.SendScreenshot, carScreenService.Configuration, Changed),
            new CarScreenActionOption(UserInitiatedAction.BackNext, carScreenService.Configuration, Changed),
            new CarScreenActionOption(UserInitiatedAction.Select, carScreenService.Configuration, Changed),
        ];

        carScreenService.IsConnectedChanged += CarScreenServiceOnIsConnectedChanged;
        // Local function declared after use, which C# allows; the save is started and not awaited.
        void Changed() => carScreenService.UpdateConfiguration(carScreenService.ActiveConfiguration!);
    }

    /// <summary>
    /// Preference key also read by CarScreenScreensViewModel.
    /// </summary>
    public const string MockCarScreenKey = "CarScreen.MockCarScreen";

    public bool IsPaired => false;

    public bool IsConnectedToCarScreen => carScreenService.IsConnected;

    public bool IsMirroring => false;

    public bool IsMockCarScreenEnabled
    {
        get => Microsoft.Maui.Storage.Preferences.Default.Get(MockCarScreenKey, false);
        set
        {
            Microsoft.Maui.Storage.Preferences.Default.Set(MockCarScreenKey, value);
            NotifyPropertyChanged();
        }
    }

    public bool IsSimulatedCarScreenEnabled
    {
        // Reads live head-unit state, so the switch reflects connections made elsewhere as well.
        get => CarPlayHeadUnit.IsConnected;
        set
        {
            if (value)
            {
                CarPlayHeadUnit.Connect();
            }
            else
            {
                CarPlayHeadUnit.Disconnect();
            }

            NotifyPropertyChanged();
        }
    }

    public void OnSetup()
    {
    }

    public void OnTearDown() => carScreenService.IsConnectedChanged -= CarScreenServiceOnIsConnectedChanged;

    public void OnFocused()
    {
    }

    public void OnLostFocus()
    {
    }

    public string Name => carScreenService.Name;

    public bool IsCarScreenConnected => carScreenService.IsConnected;

    public List<CarScreenActionOption> AvailableActions => availableActions;

    public CarScreenTroubleCodeConfiguration TroubleCodeConfiguration => carScreenService.Configuration.TroubleCodeConfiguration;

    private void CarScreenServiceOnIsConnectedChanged(object? sender, BoolEventArgs e)
    {
        // The event may arrive off the UI thread, so command and property refreshes are posted to
        // the main thread.
        _ = MainThread.InvokeOnMainThreadAsync(delegate
        {
            ConfigureScreensCommand.NotifyCanExecuteChanged();
            // Both properties read the same service flag, so both must be refreshed.
            NotifyPropertyChanged("IsCarScreenConnected");
            NotifyPropertyChanged(nameof(IsConnectedToCarScreen));
        });
    }

    public IAsyncRelayCommand ConfigureScreensCommand
    {
        get
        {
            if (configureScreensCommand is not { } c)
            {
                configureScreensCommand = c = new AsyncRelayCommand(async delegate ()
                {
                    NavigationParameters navigation = new NavigationParameters();
                    // This view model travels to the screen list page under the key
                    // "CarScreenViewModel".
                    navigation.Add(new NavigationParameter("CarScreenViewModel", this));
                    await navigationService.NavigateToPage<CarScreenScreens>(navigation);
                });
            }
            return c;
        }
    }
}
