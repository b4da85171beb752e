/*
 * Backs the dashboard screens: one view model lists the active vehicle's dashboards and sets up
 * toolbar items, one shows a single dashboard page, one picks a page background colour, and one
 * moves gauges on a page. While a page has focus, its view model registers with the PID monitor
 * and copies each matching mode 1 response into the gauges on the main thread. It also polls the
 * last known location for gauges that do not use a PID. Commands that add, move or delete gauges
 * keep the Gauges collection and the page's own gauge list in the same order, then recompute the
 * required PIDs and persist.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices.Sensors;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Dashboards;
using OCTech.Dashboards.Gauges;
using OCTech.Maui.ViewModels.Dashboards;
using OCTech.OBD2;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Settings;
using OCTech.Utilities.Settings.Dashboards;
using OCTech.Utilities.VehicleManagement;
using AppCoreColor = OCTech.Core.Graphics.Color;

namespace OCTech.Mvvm.ViewModels.Dashboards;

/// <summary>
/// Lists the dashboards of the active vehicle. Navigation and the vehicle are looked up from the
/// service provider on every access, so they reflect the current state when used.
/// </summary>
public sealed class DashboardViewModel(IDashboardService dashboardService, Preferences preferences, IServiceProvider services)
    : ObservableObject, ILifecycleResponder
{
    const string TutorialShownKey = "DashboardTutorialShown";
    IToolbarManager? toolbarManager;

    public List<DashboardItem> Dashboards { get; private set; } = new();

    /// <summary>
    /// Null when a vehicle is active, so the hint is shown only when no vehicle has been chosen.
    /// </summary>
    public string? EmptyText => Vehicle is null ? "Choose a vehicle in the garage to see its dashboards." : null;

    /// <summary>
    /// The getter always returns null, so picking an item opens that dashboard and the bound list
    /// is then told its selection is empty again. Without this, picking the same item a second time
    /// would not call the setter.
    /// </summary>
    public DashboardItem? SelectedDashboard
    {
        get => null;
        set
        {
            if (value is not null)
            {
                _ = Navigation.ShowSingleDashboard(value.Page, value);
            }

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// True until TutorialShown stores the flag in preferences.
    /// </summary>
    public bool ShowTutorial => !preferences.Get(TutorialShownKey, false);

    IDashboardNavigation Navigation => services.GetRequiredService<INavigationService>().Dashboard;

    Vehicle? Vehicle => services.GetService<IVehicleManagementService>()?.ActiveVehicle;

    public void TutorialShown() => preferences.Set(TutorialShownKey, true);

    public void SetToolbarManager(IToolbarManager manager) => toolbarManager = manager;

    public void OnFocused()
    {
        var vehicle = Vehicle;
        // The list is replaced on each focus rather than edited in place; without a vehicle it
        // becomes empty.
        Dashboards = vehicle is null ? new() : dashboardService.GetDashboards(vehicle).ToList();
        if (vehicle is null)
        {
            // Without a vehicle both toolbar entries are removed by key; with one they are added
            // under the same keys.
            toolbarManager?.RemoveToolbarItem("manage");
            toolbarManager?.RemoveToolbarItem("copy");
        }
        else
        {
            toolbarManager?.AddToolbarItem("manage", new AsyncRelayCommand(() => Navigation.ShowDashboardManagement()), "Displays");
            // The command captures the vehicle read at this focus, so it copies to that vehicle
            // even if the active vehicle changes later.
            toolbarManager?.AddToolbarItem("copy", new AsyncRelayCommand(() => Navigation.ShowCopyAndLinkDashboards(vehicle)), "Copy / Link");
        }

        // An empty property name reports that every property changed, so Dashboards, EmptyText and
        // ShowTutorial are all read again.
        OnPropertyChanged(string.Empty);
    }

    public void OnSetup()
    {
    }

    public void OnTearDown()
    {
    }

    public void OnLostFocus()
    {
    }
}

public sealed partial class DashboardPageViewModel : ObservableObject, IItemDetailsViewModel, IReadPIDs
{
    readonly IPIDMonitor monitor;
    readonly IDashboardService dashboardService;
    readonly IServiceProvider services;
    List<PID> requiredPids = new();
    CancellationTokenSource? locating;

    public DashboardPageViewModel(IPIDMonitor monitor, IDashboardService dashboardService, IServiceProvider services)
    {
        (this.monitor, this.dashboardService, this.services) = (monitor, dashboardService, services);
        // Each action pairs a label with a generated command that takes the gauge as its
        // parameter; the list order is the order shown.
        GaugeActions = [("Settings", ConfigureCommand), ("Style", StyleCommand), ("Front", FrontCommand), ("Back", BackCommand), ("Delete", DeleteCommand)];
    }

    public event EventHandler? RequiredPIDsChanged;

    public event EventHandler? PageChanged;

    /// <summary>
    /// Set by Configure. OnFocused, Hud, Settings, Delete and Move dereference it with !, so
    /// Configure must run before any of them.
    /// </summary>
    public SingleDashboardPage? Page { get; private set; }

    public ObservableCollection<GaugeViewModel> Gauges { get; } = new();

    public IReadOnlyList<(string Text, ICommand Command)> GaugeActions { get; }

    public IEnumerable<PID> RequiredPIDs => requiredPids;

    IDashboardNavigation Navigation => services.GetRequiredService<INavigationService>().Dashboard;

    /// <summary>
    /// Rebuilds Gauges in the same order as page.Gauges. Move and Delete rely on both lists sharing
    /// positions.
    /// </summary>
    public void Configure(SingleDashboardPage page)
    {
        Page = page;
        Gauges.Clear();
        page.Gauges.ForEach(c => Gauges.Add(GaugeViewModel.Create(c)));
    }

    /// <summary>
    /// Resets every gauge and applies the page's HUD flag, subscribes to responses, registers as a
    /// PID reader, publishes the required PIDs and starts the location loop.
    /// </summary>
    public void OnFocused()
    {
        foreach (var gauge in Gauges)
        {
            gauge.Reset();
            gauge.IsHud = Page!.IsHudMode;
        }

        monitor.NewPIDResponseArrived += OnResponse;
        monitor.Register(this);
        UpdateRequiredPids();
        // A new token source is made on each focus; OnLostFocus cancels it to end that loop.
        locating = new CancellationTokenSource();
        _ = LocateAsync(locating.Token);
    }

    /// <summary>
    /// Reverses OnFocused: stops PID reads, drops the response handler and cancels the location
    /// loop.
    /// </summary>
    public void OnLostFocus()
    {
        monitor.Unregister(this);
        monitor.NewPIDResponseArrived -= OnResponse;
        locating?.Cancel();
    }

    public void OnSetup()
    {
    }

    public void OnTearDown()
    {
    }

    void UpdateRequiredPids()
    {
        // Takes only PID gauges, maps each id with StandardPIDs.Get, drops non-PID results with
        // OfType, and removes duplicates. For example, three gauges on ids 12, 12 and 13 plus a
        // clock give two PIDs.
        requiredPids = Gauges.Where(g => g.UsesPid).Select(g => StandardPIDs.Get(g.GaugeConfiguration.PidId)).OfType<PID>().Distinct().ToList();
        RequiredPIDsChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Responses are handled on the main thread because Gauges is bound to the view. Only mode 1
    /// responses are used, and every gauge with that PidId gets the value, so duplicate gauges
    /// update together.
    /// </summary>
    void OnResponse(object? sender, PIDResponseEventArgs e) => MainThread.BeginInvokeOnMainThread(() =>
    {
        foreach (var gauge in Gauges.Where(g => g.UsesPid && e.PIDData.PID.Mode == 1 && g.GaugeConfiguration.PidId == e.PIDData.PID.Id))
        {
            gauge.SetValue(e.PIDData.Value, e.PIDData.ValueUnit);
        }
    });

    /// <summary>
    /// Loops only while some gauge does not use a PID; with none, it ends at once. The one-second
    /// delay is not tied to the token, so a cancel takes effect at the next loop check.
    /// </summary>
    async Task LocateAsync(CancellationToken token)
    {
        while (!token.IsCancellationRequested && Gauges.Any(g => !g.UsesPid))
        {
            if (await Geolocation.Default.GetLastKnownLocationAsync() is { } location && !token.IsCancellationRequested)
            {
                // The gauges are copied to a list before the ForEach.
                Gauges.Where(g => !g.UsesPid).ToList().ForEach(g => g.SetLocation(location));
            }

            await Task.Delay(1000, CancellationToken.None);
        }
    }

    /// <summary>
    /// Edits can add or remove PID gauges, so the required set is rebuilt before saving.
    /// </summary>
    Task PersistAsync()
    {
        UpdateRequiredPids();
        return dashboardService.PersistAsync();
    }

    [RelayCommand]
    Task AddDisplay()
    {
        var state = new AddNewDisplayState { Page = Page };
        // When the chooser completes, its configuration becomes a new gauge view model and the
        // page is saved.
        state.Completed += async (_, _) =>
        {
            Gauges.Add(GaugeViewModel.Create(state.Configuration));
            await PersistAsync();
        };
        return Navigation.ShowSelectNewDisplayType(state);
    }

    [RelayCommand]
    async Task Settings()
    {
        // A null result from the settings screen means nothing changed, so nothing is raised or
        // saved.
        if (await Navigation.ShowDashboardSettings(Page!) is not null)
        {
            PageChanged?.Invoke(this, EventArgs.Empty);
            await PersistAsync();
        }
    }

    [RelayCommand]
    Task Hud()
    {
        // Only the page flag and the view are updated here; the gauges take IsHud from the page on
        // the next OnFocused.
        Page!.IsHudMode = !Page.IsHudMode;
        PageChanged?.Invoke(this, EventArgs.Empty);
        return PersistAsync();
    }

    /// <summary>
    /// Picks the configuration screen by the interface the gauge implements, and the first match
    /// wins. A gauge that matches none completes without navigating.
    /// </summary>
    [RelayCommand]
    Task Configure(GaugeViewModel gauge) => gauge switch
    {
        IRadialGaugeViewModel g => Navigation.ShowRadialGaugeConfiguration(g),
        IDigitalGaugeViewModel g => Navigation.ShowDigitalGaugeConfiguration(g),
        IGraphGaugeViewModel g => Navigation.ShowGraphGaugeConfiguration(g),
        IPushButtonGaugeViewModel g => Navigation.ShowPushButtonGaugeConfiguration(g),
        IArcGaugeViewModel g => Navigation.ShowArcGaugeConfiguration(g),
        IMapGaugeViewModel g => Navigation.ShowMapGaugeConfiguration(g),
        IClockGaugeViewModel g => Navigation.ShowClockGaugeConfiguration(g),
        _ => Task.CompletedTask,
    };

    [RelayCommand]
    async Task Style(GaugeViewModel gauge)
    {
        var style = gauge.DashboardGaugeStyle;
        // The designer is chosen by GaugeType, and any other type uses the radial designer. A null
        // result means the user left without applying.
        var designed = await (gauge.GaugeConfiguration.GaugeType switch
        {
            GaugeType.Digital => Navigation.ShowDigitalGaugeDesigner(style),
            GaugeType.Graph => Navigation.ShowGraphGaugeDesigner(style),
            GaugeType.PushButton => Navigation.ShowPushButtonGaugeDesigner(style),
            GaugeType.Arc => Navigation.ShowArcGaugeDesigner(style),
            GaugeType.Map => Navigation.ShowMapGaugeDesigner(style),
            GaugeType.Clock => Navigation.ShowClockGaugeDesigner(style),
            GaugeType.Compass => Navigation.ShowCompassGaugeDesigner(style),
            _ => Navigation.ShowRadialGaugeDesigner(style),
        });
        if (designed is not null)
        {
            // The result is copied into the gauge's existing style object rather than replacing
            // it.
            style.CopyFrom(designed);
            await PersistAsync();
        }
    }

    /// <summary>
    /// Front moves the gauge to the last index and Back moves it to index 0.
    /// </summary>
    [RelayCommand]
    Task Front(GaugeViewModel gauge) => Move(gauge, Gauges.Count - 1);

    [RelayCommand]
    Task Back(GaugeViewModel gauge) => Move(gauge, 0);

    [RelayCommand]
    Task Delete(GaugeViewModel gauge)
    {
        // Removes the gauge from both the view model collection and the page so the two lists stay
        // aligned.
        Gauges.Remove(gauge);
        Page!.Gauges.Remove(gauge.GaugeConfiguration);
        return PersistAsync();
    }

    /// <summary>
    /// For example, with [A, B, C], Front(A) moves A to index 2 in Gauges, giving [B, C, A]. The
    /// page list drops A to [B, C] and inserts it at 2, giving the same order.
    /// </summary>
    Task Move(GaugeViewModel gauge, int index)
    {
        Gauges.Move(Gauges.IndexOf(gauge), index);
        Page!.Gauges.Remove(gauge.GaugeConfiguration);
        Page.Gauges.Insert(index, gauge.GaugeConfiguration);
        return PersistAsync();
    }
}

public sealed partial class DashboardSettingsViewModel(IServiceProvider services, IErrorService errorService) : ObservableObject
{
    /// <summary>
    /// Changing the colour also raises a change for ColorText.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ColorText))]
    AppCoreColor? colorPageBackground;

    /// <summary>
    /// Shows the colour as ARGB hex, or "none" when no colour is set.
    /// </summary>
    public string ColorText => ColorPageBackground?.ToMauiColor().ToArgbHex() ?? "none";

    /// <summary>
    /// The picker starts at the current colour, or black if none is set. A null result keeps the
    /// previous colour, and errors go through errorService.Invoke.
    /// </summary>
    [RelayCommand]
    Task ChooseColor() => errorService.Invoke(async () =>
        ColorPageBackground = await services.GetRequiredService<IDialogService>().DisplayColorPickerAsync(ColorPageBackground ?? OCTech.Core.Graphics.Colors.Black, errorService) ?? ColorPageBackground);
}

public sealed partial class GaugeLocationEditorViewModel(IDashboardService dashboardService) : ObservableObject
{
    SingleDashboardPage? page;

    /// <summary>
    /// Changing the selection raises changes for X and Y so they show the new gauge's position.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(X), nameof(Y))]
    GaugeConfiguration? selectedGauge;

    /// <summary>
    /// Before Configure there is no page, so this returns a new empty list.
    /// </summary>
    public List<GaugeConfiguration> Gauges => page?.Gauges ?? new();

    public bool IsPortraitLayout { get; set; } = true;

    public ApplicationLayout Layout
    {
        get => IsPortraitLayout ? ApplicationLayout.Portrait : ApplicationLayout.Landscape;
        // Switching layout raises a change for every property, so X, Y and LayoutName are read for
        // the other layout.
        set
        {
            IsPortraitLayout = value == ApplicationLayout.Portrait;
            OnPropertyChanged(string.Empty);
        }
    }

    public string LayoutName => $"{Layout} layout";

    /// <summary>
    /// Coordinates are clamped to the 0 to 1 range; for example, setting 1.4 stores 1 and setting
    /// -0.2 stores 0.
    /// </summary>
    public double X { get => Location.X; set => Location = Location with { X = Math.Clamp(value, 0, 1) }; }

    public double Y { get => Location.Y; set => Location = Location with { Y = Math.Clamp(value, 0, 1) }; }

    GaugeLocation Location
    {
        // With no selected gauge this reads the default location.
        get => SelectedGauge is not { } g ? default : IsPortraitLayout ? g.Portrait : g.Landscape;
        set
        {
            if (SelectedGauge is { } g)
            {
                // The ternary only chooses which layout's location to write; the save is started
                // without being awaited.
                _ = IsPortraitLayout ? g.Portrait = value : g.Landscape = value;
                _ = dashboardService.PersistAsync();
            }

            // The change is raised even when no gauge is selected.
            OnPropertyChanged(string.Empty);
        }
    }

    public void Configure(SingleDashboardPage dashboardPage)
    {
        page = dashboardPage;
        // Selects the first gauge, or null when the page has none.
        SelectedGauge = page.Gauges.FirstOrDefault();
    }
}
