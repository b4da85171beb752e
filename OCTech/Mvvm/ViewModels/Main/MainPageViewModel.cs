using System.Collections.ObjectModel;
using System.ComponentModel;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Dashboards.Primitives;
using OCTech.Mvvm.ViewModels.Logs.DataLogging;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Main;

using Color = Microsoft.Maui.Graphics.Color;

/// <summary>
/// The view model of the main menu and its flyout: the menu entries, the background, the usage messages and the device detection.
/// </summary>
public class MainPageViewModel : DataLoggingPlaybackViewModel, IHasForegroundProperties
{
    const int UsageMessageLimit = 5;
    readonly Preferences preferences;
    readonly LauncherPageManager launcherPageManager;
    bool isMenuRunning;
    bool hasLogFiles;
    string? backgroundImage;
    bool isLandscape;

    /// <summary>
    /// Initializes a new instance of the <see cref="MainPageViewModel"/> class.
    /// </summary>
    public MainPageViewModel(Preferences preferences, LauncherPageManager launcherPageManager)
    {
        this.preferences = preferences;
        this.launcherPageManager = launcherPageManager;
        DeviceOptionsHelper = new DeviceOptionsHelper(this);
        backgroundImage = preferences.Get<string?>(nameof(BackgroundImage), null);
    }

    /// <summary>Raised when the number of log files changes.</summary>
    public event EventHandler? NumberOfLogFilesChanged;

    /// <summary>Gets the view model of the flyout menu: the main view model serves it.</summary>
    public MainPageViewModel FlyoutPageViewModel => this;

    /// <summary>Gets the main-menu entries.</summary>
    public IReadOnlyList<LauncherPageItem> LauncherPageItems => launcherPageManager.Items;

    /// <summary>Gets the items of the navigation bar that the current page shows.</summary>
    public ObservableCollection<ToolbarItem> NavigationBarItems { get; } = new();

    /// <summary>Gets the helper that detects the adapter before the menu runs.</summary>
    public DeviceOptionsHelper DeviceOptionsHelper { get; }

    /// <summary>Gets a value indicating whether the menu runs, once the adapter detection is done.</summary>
    public bool IsMenuRunning
    {
        get => isMenuRunning;
        internal set => SetProperty(ref isMenuRunning, value);
    }

    /// <summary>Gets the timed alert shown in this session, if any.</summary>
    public string? CurrentTimedAlert { get; private set; }

    /// <summary>Gets a value indicating whether the usage hints still show: the first few uses of the menu.</summary>
    public bool ShowUsageMessages => preferences.Get(nameof(ShowUsageMessages), 0) < UsageMessageLimit;

    /// <summary>Gets a value indicating whether data logging has a problem the user must see.</summary>
    public bool HasCriticalDataLogProblems { get; protected set; }

    /// <summary>Gets a value indicating whether there are log files to open.</summary>
    public bool HasLogFiles
    {
        get => hasLogFiles;
        protected set
        {
            if (SetProperty(ref hasLogFiles, value))
            {
                NumberOfLogFilesChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <inheritdoc />
    public Color? Background => preferences.Get<string?>(nameof(Background), null) is { } color ? Color.FromArgb(color) : null;

    /// <summary>Gets the file of the user's background image, or null.</summary>
    public string? BackgroundImage
    {
        get => backgroundImage;
        set
        {
            if (SetProperty(ref backgroundImage, value))
            {
                preferences.Set(nameof(BackgroundImage), value);
            }
        }
    }

    /// <summary>Gets a value indicating whether the menu is laid out in landscape.</summary>
    public bool IsLandscape
    {
        get => isLandscape;
        private set => SetProperty(ref isLandscape, value);
    }

    /// <summary>Subscribes a page to the view model's changes.</summary>
    public void SetPropertyChangedHandler(PropertyChangedEventHandler handler) => PropertyChanged += handler;

    /// <summary>Called once the main page is loaded: shows the user's background.</summary>
    public virtual void OnLoaded()
    {
        OnPropertyChanged(nameof(Background));
        OnPropertyChanged(nameof(BackgroundImage));
    }

    /// <summary>Counts one more use of the menu towards the end of the usage hints.</summary>
    public void IncrementMenuItemUseMessageCounter() =>
        preferences.Set(nameof(ShowUsageMessages), preferences.Get(nameof(ShowUsageMessages), 0) + 1);

    /// <summary>Lays the menu out for the page size.</summary>
    public void HandleOrientationImage(double width, double height)
    {
        if (width > 0 && height > 0)
        {
            IsLandscape = width > height;
        }
    }

    /// <summary>Shows, once a session, the caution not to use the app while driving.</summary>
    public async Task ShowVehicleTelemetryCautionAsync(Page page)
    {
        CurrentTimedAlert = "Caution";
        await page.DisplayAlert("Caution", "Do not operate the app while driving. Have a passenger use it, or stop the vehicle first.", "OK");
    }
}

/// <summary>
/// Runs the menu once the adapter detection is done.
/// </summary>
public sealed class DeviceOptionsHelper
{
    readonly MainPageViewModel viewModel;

    internal DeviceOptionsHelper(MainPageViewModel viewModel) => this.viewModel = viewModel;

    /// <summary>Gets or sets how the app detects the adapter; the prompt asks whether to change the device and port.</summary>
    public Func<string, bool, Task>? DetectDeviceAsync { get; set; }

    /// <summary>Detects the adapter, marks the menu running and then runs <paramref name="action"/>.</summary>
    public async Task ExecuteAfterDeviceDetectionAsync(Action action, string prompt, bool force)
    {
        if (DetectDeviceAsync != null)
        {
            await DetectDeviceAsync(prompt, force);
        }

        viewModel.IsMenuRunning = true;
        action();
    }
}
