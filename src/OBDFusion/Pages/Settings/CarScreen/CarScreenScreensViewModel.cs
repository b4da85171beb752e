/*
 * Manages the list of car screens: it mirrors the service's screen configurations as observable
 * wrappers and offers commands to add, rename, delete and open a screen for PID or image editing.
 * The local list is rebuilt from the service whenever the car screen connection changes, and every
 * rebuild disposes the old wrappers. Adds and deletes update both the service and the local list.
 * Collection changes only refresh whether a new screen can be added, which depends on the
 * service's count and on whether an add prompt is open.
 */
using System.Collections.Specialized;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.ViewModels;

namespace OBDFusion.Pages.Settings.CarScreen;

public sealed class CarScreenScreensViewModel : ObservableViewModel, ILifecycleResponder
{
    private readonly ICarScreenService carScreenService;

    private readonly IDialogService dialogService;

    private readonly INavigationService navigationService;

    private readonly IErrorService errorService;

    private bool isAddingScreen;

    private string emptyText;

    private CarScreenConfigurationScreen? currentCarScreen;

    private readonly ObservableRangeCollection<CarScreenConfigurationScreen> screens;

    private AsyncRelayCommand<CarScreenConfigurationScreen> selectPidsCommand;

    private AsyncRelayCommand<CarScreenConfigurationScreen> selectImageCommand;

    private AsyncRelayCommand addScreenCommand;

    private AsyncRelayCommand<CarScreenConfigurationScreen> deleteScreenCommand;

    private AsyncRelayCommand<CarScreenConfigurationScreen> editScreenNameCommand;

    public CarScreenScreensViewModel(
        ICarScreenService carScreenService,
        IDialogService dialogService,
        INavigationService navigationService,
        IErrorService errorService)
    {
        this.carScreenService = carScreenService;
        this.dialogService = dialogService;
        this.navigationService = navigationService;
        this.errorService = errorService;

        screens = [];

        Screens = screens;

        // Filled before the CollectionChanged subscription, so the initial load does not run the
        // handler.
        Initialize();

        Screens.CollectionChanged += ScreensOnCollectionChanged;
        carScreenService.IsConnectedChanged += CarScreenServiceOnIsConnectedChanged;
    }

    public CarScreenConfigurationScreen? CurrentCarScreen
    {
        get => currentCarScreen;
        set
        {
            currentCarScreen = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Reads the same preference key that CarScreenViewModel writes.
    /// </summary>
    public bool IsMockCarScreenEnabled => Microsoft.Maui.Storage.Preferences.Default.Get(CarScreenViewModel.MockCarScreenKey, false);

    public void OnSetup()
    {
    }

    /// <summary>
    /// Undoes the constructor's subscription so the service no longer reaches this view model.
    /// </summary>
    public void OnTearDown() => carScreenService.IsConnectedChanged -= CarScreenServiceOnIsConnectedChanged;

    public void OnFocused()
    {
    }

    public void OnLostFocus()
    {
    }

    public string EmptyText
    {
        set
        {
            emptyText = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// False while an add prompt is open, so a second Add cannot start during it; the count comes
    /// from the service, not the local list.
    /// </summary>
    public bool CanAddScreen => !isAddingScreen && carScreenService.Screens.Count < carScreenService.MaxScreenCount;

    public ObservableRangeCollection<CarScreenConfigurationScreen> Screens { get; }

    private void Initialize()
    {
        ClearAllScreens();
        screens.AddRange(carScreenService.Screens.Select((CarScreenLoggableItemConfiguration c) => new CarScreenConfigurationScreen(c)));
    }

    /// <summary>
    /// Wrappers are disposed before the list is emptied because every rebuild replaces them with
    /// new ones.
    /// </summary>
    private void ClearAllScreens()
    {
        foreach (CarScreenConfigurationScreen item in Screens)
        {
            item.Dispose();
        }
        screens.Clear();
    }

    private void ScreensOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        AddScreenCommand.NotifyCanExecuteChanged();
    }

    private void CarScreenServiceOnIsConnectedChanged(object? sender, BoolEventArgs e)
    {
        Initialize();
    }

    public IAsyncRelayCommand<CarScreenConfigurationScreen> SelectPidsCommand
    {
        get
        {
            if (selectPidsCommand is not { } c)
            {
                // The tapped wrapper is handed to the next page under the key "Screen".
                selectPidsCommand = c = new AsyncRelayCommand<CarScreenConfigurationScreen>(async delegate(CarScreenConfigurationScreen? screen)
                {
                    if (screen != null)
                    {
                        NavigationParameters navigation = new NavigationParameters();
                        navigation.Add(new NavigationParameter("Screen", screen));
                        await navigationService.NavigateToPage<CarScreenConfiguring>(navigation);
                    }
                });
            }
            return c;
        }
    }

    public IAsyncRelayCommand<CarScreenConfigurationScreen> SelectImageCommand
    {
        get
        {
            if (selectImageCommand is not { } c)
            {
                selectImageCommand = c = new AsyncRelayCommand<CarScreenConfigurationScreen>(async delegate(CarScreenConfigurationScreen? screen)
                {
                    if (screen != null)
                    {
                        NavigationParameters navigation = new NavigationParameters();
                        navigation.Add(new NavigationParameter("Screen", screen));
                        await navigationService.NavigateToPage<CarScreenImageConfiguring>(navigation);
                    }
                });
            }
            return c;
        }
    }

    public IAsyncRelayCommand AddScreenCommand
    {
        get
        {
            if (addScreenCommand is not { } c)
            {
                addScreenCommand = c = new AsyncRelayCommand(async delegate ()
                {
                    // Checked again inside the command because it may be invoked without
                    // consulting CanExecute.
                    if (CanAddScreen)
                    {
                        await Task.Yield();
                        // The flag makes CanAddScreen false and the notification greys out Add
                        // while the name prompt is open; finally clears it even if the prompt or
                        // the service throws.
                        isAddingScreen = true;
                        AddScreenCommand.NotifyCanExecuteChanged();
                        try
                        {
                            string newScreenName = await dialogService.PromptAsync(AppStrings.NewCarScreen, AppStrings.CarScreenEnterTheFullscreenName);
                            // An entered name is used as is; an empty string falls back to the
                            // default new-screen name; a null result adds nothing.
                            if (!string.IsNullOrEmpty(newScreenName))
                            {
                                // The service creates and stores the configuration first; the
                                // wrapper then enters the list, and its collection change
                                // refreshes CanAddScreen against the new service count.
                                screens.Add(new CarScreenConfigurationScreen(await carScreenService.AddScreenConfiguration(newScreenName)));
                            }
                            else if (newScreenName != null)
                            {
                                screens.Add(new CarScreenConfigurationScreen(await carScreenService.AddScreenConfiguration(AppStrings.NewCarScreen)));
                            }
                        }
                        finally
                        {
                            isAddingScreen = false;
                            AddScreenCommand.NotifyCanExecuteChanged();
                        }
                    }
                }, () => CanAddScreen);
            }
            return c;
        }
    }

    public IAsyncRelayCommand<CarScreenConfigurationScreen> DeleteScreenCommand
    {
        get
        {
            if (deleteScreenCommand is not { } c)
            {
                deleteScreenCommand = c = new AsyncRelayCommand<CarScreenConfigurationScreen>(async delegate(CarScreenConfigurationScreen? screen)
                {
                    // A null parameter means delete every screen; a non-null one deletes just that
                    // screen, each only after confirmation.
                    if (screen != null)
                    {
                        if (await dialogService.ConfirmAsync(string.Format(AppStrings.CarScreenDeleteConfirmationMessage, screen.Name), AppStrings.Delete, AppStrings.Cancel).ConfigureAwait(continueOnCapturedContext: true))
                        {
                            // The configuration is taken before the wrapper leaves the list so the
                            // service can still be told which one to drop.
                            CarScreenLoggableItemConfiguration configuration = screen.Configuration;
                            screens.Remove(screen);
                            carScreenService.RemoveScreen(configuration);
                        }
                    }
                    else
                    {
                        if (await dialogService.ConfirmAsync(string.Format(AppStrings.CarScreenDeleteAllConfirmationMessage, AppStrings.Screens), AppStrings.Delete, AppStrings.Cancel).ConfigureAwait(continueOnCapturedContext: true))
                        {
                            // Service screens are cleared before the local wrappers are disposed
                            // and removed.
                            carScreenService.ClearAllScreens();
                            ClearAllScreens();
                        }
                    }
                });
            }
            return c;
        }
    }

    public IAsyncRelayCommand<CarScreenConfigurationScreen> EditScreenNameCommand
    {
        get
        {
            if (editScreenNameCommand is not { } c)
            {
                editScreenNameCommand = c = new AsyncRelayCommand<CarScreenConfigurationScreen>(async delegate(CarScreenConfigurationScreen? screen)
                {
                    if (screen != null)
                    {
                        // The prompt is pre-filled with the current name; an empty or null answer
                        // leaves the name unchanged.
                        string newScreenName = await dialogService.PromptAsync(popupTitle: AppStrings.CarScreenEnterTheFullscreenName, message: null, value: screen.Configuration.Name);
                        if (!string.IsNullOrEmpty(newScreenName))
                        {
                            // The Name setter only changes the configuration in memory, so the
                            // update call is what saves it.
                            screen.Name = newScreenName;
                            await carScreenService.UpdateConfiguration(screen.Configuration);
                        }
                    }
                });
            }
            return c;
        }
    }
}
