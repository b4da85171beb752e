using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.Adapters;
using Preferences = OCTech.Utilities.Settings.Preferences;
using iOSSpecificPage = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page;
using StatusBarHiddenMode = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.StatusBarHiddenMode;

namespace OBDFusion.Services;

/// <summary> 
/// Provides functionality to manage the device display, including the status bar and screen sleep behavior.
/// This class is used when the application is connected to an adapter to hold the display open and to show the status bar when appropriate. It also handles the display information changes and shows or hides the status bar based on the device type.
/// </summary>
sealed partial class DeviceDisplayService : IDeviceDisplayService
{
    readonly Preferences preferences;
    readonly ScanTool scanTool;
    readonly IErrorService errorService;
    bool screenEnabledBeforeConnecting;
    int keepScreenOnCounter;

    /// <summary>
    /// Shows or hides the status bar, keeps the screen on when the system interaction setting asks for it,
    /// and subscribes to the connection events of the scan tool.
    /// </summary>
    public DeviceDisplayService(Preferences preferences, ScanTool scanTool, IErrorService errorService)
    {
        this.preferences = preferences;
        this.scanTool = scanTool;
        this.errorService = errorService;
        ShowOrHideStatusBar();

        if (OperatingSystem.IsAndroidVersionAtLeast(23) && this.preferences.Get<int>(nameof(SettingsViewModel.SystemInteraction)) == 0)
        {
            SetKeepScreenOn();
        }

        scanTool.Connection.OnBeforeConnecting += ConnectionOnBeforeConnecting;
        scanTool.Connection.OnIsConnected += ConnectionOnAfterConnecting;
        scanTool.Connection.OnConnectionStateChanged += Connection_OnConnectionStateChanged;
    }

    /// <summary>
    /// Sets the keep screen on flag to prevent the screen from turning off when the app is active. For Android, it sets the window flags to keep the screen on.
    /// </summary>
    static void SetKeepScreenOn()
    {
#if ANDROID
        if (OperatingSystem.IsAndroidVersionAtLeast(27))
        {
            // Get the current activity
            var activity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
            activity?.SetTurnScreenOn(true);
            activity?.SetShowWhenLocked(true);
            activity?.Window?.AddFlags(Android.Views.WindowManagerFlags.KeepScreenOn);
        }
        else if (OperatingSystem.IsAndroidVersionAtLeast(23))
        {
            Microsoft.Maui.ApplicationModel.Platform.CurrentActivity!.Window!.AddFlags(Android.Views.WindowManagerFlags.KeepScreenOn);
        }
#endif
    }

    /// <summary>
    /// Shows or hides the status bar based on the device type and platform. On Android, it shows or hides the status bar using window insets. 
    /// On Mac Catalyst, it sets the preferred status bar visibility of the current shell. The status bar is hidden on phones and tablets while the app is connected to an adapter. When not connected, it is shown on desktops, and on phones only if the "Show Mini Dashboard on Phone" setting is enabled.
    /// </summary>
    public void ShowOrHideStatusBar()
    {
        var showMiniDashboardOnPhone = preferences.Get<bool>(nameof(SettingsViewModel.ShowMiniDashboardOnPhone));

#if ANDROID
        if (OperatingSystem.IsAndroidVersionAtLeast(30))
        {
            var windowInsetsController = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity!.Window!.DecorView.WindowInsetsController;
            if (scanTool.Connection.ConnectionState == ConnectionState.Connected)
            {
                if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet || DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
                {
                    windowInsetsController!.Hide(Android.Views.WindowInsets.Type.StatusBars());
                }
            }
            else
            {
                if (DeviceInfo.Current.Idiom == DeviceIdiom.Desktop || (DeviceInfo.Current.Idiom == DeviceIdiom.Phone && showMiniDashboardOnPhone))
                {
                    windowInsetsController!.Show(Android.Views.WindowInsets.Type.StatusBars());
                }
            }
        }
        else
#endif
        if (OperatingSystem.IsMacCatalystVersionAtLeast(14))
        {
            if (scanTool.Connection.ConnectionState == ConnectionState.Connected)
            {
                if (DeviceInfo.Current.Idiom == DeviceIdiom.Tablet || DeviceInfo.Current.Idiom == DeviceIdiom.Phone)
                {
                    if (Shell.Current is not null)
                    {
                        iOSSpecificPage.SetPrefersStatusBarHidden(Shell.Current, StatusBarHiddenMode.True);
                    }
                }
            }
            else
            {
                if (DeviceInfo.Current.Idiom == DeviceIdiom.Desktop || (DeviceInfo.Current.Idiom == DeviceIdiom.Phone && showMiniDashboardOnPhone))
                {
                    if (Shell.Current is not null)
                    {
                        iOSSpecificPage.SetPrefersStatusBarHidden(Shell.Current, StatusBarHiddenMode.False);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Occurs when the display information changes, such as orientation, density, or size.
    /// </summary>
    public event EventHandler DisplayInfoChanged
    {
        add
        {
            if (MainThread.IsMainThread)
            {
                DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
                DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
                displayInfoChanged += value;
                return;
            }

            displayInfoChanged += value;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
                DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
            });
        }

        remove
        {
            displayInfoChanged -= value;
            if (displayInfoChanged != null)
            {
                return;
            }

            if (MainThread.IsMainThread)
            {
                DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
                return;
            }

            MainThread.BeginInvokeOnMainThread(() => DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged);
        }
    }

    readonly Lock eventHandlerLock = new();

    /// <summary>
    /// Handles changes of the main display information by registering this handler again under a lock.
    /// </summary>
    void OnMainDisplayInfoChanged(object? sender, DisplayInfoChangedEventArgs e)
    {
        lock (eventHandlerLock)
        {
            DeviceDisplay.MainDisplayInfoChanged -= OnMainDisplayInfoChanged;
            DeviceDisplay.MainDisplayInfoChanged += OnMainDisplayInfoChanged;
        }

        displayInfoChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Handles the event that occurs before a connection to an OBD2 adapter is established. Shows or hides the status bar and, when the system interaction setting asks for it, keeps the screen on.
    /// </summary>
    async void ConnectionOnBeforeConnecting(object? sender, BeforeConnectingEventArgs e)
    {
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            ShowOrHideStatusBar();

            if (this.preferences.Get<int>(nameof(SettingsViewModel.SystemInteraction)) == 0 && keepScreenOnCounter == 0)
            {
                screenEnabledBeforeConnecting = DeviceDisplay.Current.KeepScreenOn;
                keepScreenOnCounter++;
                DeviceDisplay.Current.KeepScreenOn = true;
            }
        });
    }

    /// <summary>
    /// Handles the event that occurs after a connection to an OBD2 adapter is established. Shows or hides the status bar.
    /// </summary>
    async void ConnectionOnAfterConnecting(object? sender, IsConnectedEventArgs e)
    {
        await MainThread.InvokeOnMainThreadAsync(ShowOrHideStatusBar);
    }
}
