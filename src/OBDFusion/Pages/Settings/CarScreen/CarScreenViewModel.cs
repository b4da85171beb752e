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
        });
    }

    public IAsyncRelayCommand ConfigureScreensCommand
    {
        get
        {
            if (configureScreensCommand is not { } c)
            {
                AsyncRelayCommand asyncRelayCommand = new AsyncRelayCommand(async delegate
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
