/*
 * Holds the main page state. It inherits data-log playback and adds launcher items, toolbar items,
 * background settings, orientation and usage-hint counting, most of it backed by a Preferences
 * store. Background color, background image and the usage-message counter are read from and
 * written to preferences. OnLoaded announces the background values again after the view appears.
 * DeviceOptionsHelper keeps a back-reference to the view model and runs menu actions after an
 * optional device-detection step, first marking the menu as running.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Dashboards.Primitives;
using OCTech.Mvvm.ViewModels.Logs.DataLogging;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Main;

using Color = Microsoft.Maui.Graphics.Color;

public class MainPageViewModel : DataLoggingPlaybackViewModel, IHasForegroundProperties
{
    /// <summary>
    /// ShowUsageMessages stays true until the stored counter reaches this value.
    /// </summary>
    const int UsageMessageLimit = 5;
    readonly Preferences preferences;
    readonly LauncherPageManager launcherPageManager;
    bool isMenuRunning;
    bool hasLogFiles;
    string? backgroundImage;
    bool isLandscape;

    public MainPageViewModel(Preferences preferences, LauncherPageManager launcherPageManager)
    {
        this.preferences = preferences;
        this.launcherPageManager = launcherPageManager;
        DeviceOptionsHelper = new DeviceOptionsHelper(this);
        // Reads the stored image straight into the field, so construction does not write it back
        // to preferences.
        backgroundImage = preferences.Get<string?>(nameof(BackgroundImage), null);
    }

    public event EventHandler? NumberOfLogFilesChanged;

    /// <summary>
    /// Returns the same instance, so a flyout page binds to this one view model.
    /// </summary>
    public MainPageViewModel FlyoutPageViewModel => this;

    public IReadOnlyList<LauncherPageItem> LauncherPageItems => launcherPageManager.Items;

    public ObservableCollection<ToolbarItem> NavigationBarItems { get; } = new();

    public DeviceOptionsHelper DeviceOptionsHelper { get; }

    public bool IsMenuRunning
    {
        get => isMenuRunning;
        internal set => SetProperty(ref isMenuRunning, value);
    }

    public string? CurrentTimedAlert { get; private set; }

    /// <summary>
    /// E.g. after five calls to IncrementMenuItemUseMessageCounter the counter is 5 and the hints
    /// stop.
    /// </summary>
    public bool ShowUsageMessages => preferences.Get(nameof(ShowUsageMessages), 0) < UsageMessageLimit;

    public bool HasCriticalDataLogProblems { get; protected set; }

    public bool HasLogFiles
    {
        get => hasLogFiles;
        protected set
        {
            if (SetProperty(ref hasLogFiles, value))
            {
                // Raised only on a real change, not when the same value is set again.
                NumberOfLogFilesChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A stored color string is parsed with Color.FromArgb; with no stored string the background is
    /// null.
    /// </summary>
    public Color? Background => preferences.Get<string?>(nameof(Background), null) is { } color ? Color.FromArgb(color) : null;

    public string? BackgroundImage
    {
        get => backgroundImage;
        set
        {
            if (SetProperty(ref backgroundImage, value))
            {
                // Saves the image only when the value changed.
                preferences.Set(nameof(BackgroundImage), value);
            }
        }
    }

    public bool IsLandscape
    {
        get => isLandscape;
        private set => SetProperty(ref isLandscape, value);
    }

    public void SetPropertyChangedHandler(PropertyChangedEventHandler handler) => PropertyChanged += handler;

    public virtual void OnLoaded()
    {
        OnPropertyChanged(nameof(Background));
        OnPropertyChanged(nameof(BackgroundImage));
    }

    public void IncrementMenuItemUseMessageCounter() =>
        preferences.Set(nameof(ShowUsageMessages), preferences.Get(nameof(ShowUsageMessages), 0) + 1);

    public void HandleOrientationImage(double width, double height)
    {
        // Ignores zero or negative sizes and keeps the last orientation; a square size counts as
        // portrait.
        if (width > 0 && height > 0)
        {
            IsLandscape = width > height;
        }
    }

    public async Task ShowVehicleTelemetryCautionAsync(Page page)
    {
        CurrentTimedAlert = "Caution";
        await page.DisplayAlert("Caution", "Do not operate the app while driving. Have a passenger use it, or stop the vehicle first.", "OK");
    }
}

public sealed class DeviceOptionsHelper
{
    readonly MainPageViewModel viewModel;

    internal DeviceOptionsHelper(MainPageViewModel viewModel) => this.viewModel = viewModel;

    public Func<string, bool, Task>? DetectDeviceAsync { get; set; }

    /// <summary>
    /// Waits for detection when a handler is set, then marks the menu as running and runs the
    /// action; if detection throws, neither of these happens.
    /// </summary>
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
