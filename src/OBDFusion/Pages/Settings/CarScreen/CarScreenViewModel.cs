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

        availableActions =
        [
            new CarScreenActionOption(UserInitiatedAction.DriveRecord, carScreenService.Configuration),
            new CarScreenActionOption(UserInitiatedAction.PauseResume, carScreenService.Configuration),
            new CarScreenActionOption(UserInitiatedAction.SendScreenshot, carScreenService.Configuration),
            new CarScreenActionOption(UserInitiatedAction.BackNext, carScreenService.Configuration),
            new CarScreenActionOption(UserInitiatedAction.Select, carScreenService.Configuration),
        ];

        carScreenService.IsConnectedChanged += CarScreenServiceOnIsConnectedChanged;
    }

    internal const string MockCarScreenKey = "CarScreen.MockCarScreen";

    /// <summary>Gets a value indicating whether the phone is paired with an Android Auto head unit; CarPlay needs no pairing.</summary>
    public bool IsPaired => false;

    public bool IsConnectedToCarScreen => carScreenService.IsConnected;

    /// <summary>Gets a value indicating whether the phone mirrors its screen to an Android Auto head unit.</summary>
    public bool IsMirroring => false;

    /// <summary>Gets or sets a value indicating whether the car screen settings show the mock car screen.</summary>
    public bool IsMockCarScreenEnabled
    {
        get => Microsoft.Maui.Storage.Preferences.Default.Get(MockCarScreenKey, false);
        set
        {
            Microsoft.Maui.Storage.Preferences.Default.Set(MockCarScreenKey, value);
            NotifyPropertyChanged();
        }
    }

    /// <summary>Gets or sets a value indicating whether the simulated head unit is plugged in.</summary>
    public bool IsSimulatedCarScreenEnabled
    {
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
        _ = MainThread.InvokeOnMainThreadAsync(delegate
        {
            ConfigureScreensCommand.NotifyCanExecuteChanged();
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
                AsyncRelayCommand asyncRelayCommand = new AsyncRelayCommand(async delegate ()
                {
                    NavigationParameters navigation = new NavigationParameters();
                    navigation.Add(new NavigationParameter("CarScreenViewModel", this));
                    await navigationService.NavigateToPage<CarScreenScreens>(navigation);
                });
                configureScreensCommand = asyncRelayCommand;
                c = asyncRelayCommand;
            }
            return c;
        }
    }
}
