using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Units;

namespace OCTech.Mvvm.ViewModels.Performance;

/// <summary>
/// Monitors the vehicle speed for the performance pages: connects when needed, and hands each speed to the quarter-mile and delta-speed timers.
/// </summary>
public sealed class PerformanceViewModel : ObservableObject, ILifecycleResponder, IReadPIDs
{
    static readonly PID VehicleSpeed = StandardPIDs.Get(0x0D)!;
    readonly ScanTool scanTool;
    readonly IPIDMonitor monitor;
    readonly IErrorService errorService;
    bool isMonitoring;

    /// <summary>
    /// Initializes a new instance of the <see cref="PerformanceViewModel"/> class.
    /// </summary>
    public PerformanceViewModel(ScanTool scanTool, IPIDMonitor monitor, IErrorService errorService)
    {
        this.scanTool = scanTool;
        this.monitor = monitor;
        this.errorService = errorService;
        StopMonitorCommand = new RelayCommand(StopMonitor);
        monitor.NewPIDResponseArrived += (_, e) =>
        {
            if (isMonitoring && e.PIDData.PID.Mode == 1 && e.PIDData.PID.Id == VehicleSpeed.Id)
            {
                var kmh = e.PIDData.ValueUnit.ConvertTo(e.PIDData.Value, Unit.KilometersPerHour);
                MainThread.BeginInvokeOnMainThread(() => SpeedArrived?.Invoke(e.PIDData.Timestamp, kmh));
            }
        };
    }

    /// <summary>Occurs on the main thread for each vehicle speed read while monitoring: when it was read, and the speed in km/h.</summary>
    public event Action<DateTime, double>? SpeedArrived;

    /// <inheritdoc />
    public event EventHandler? RequiredPIDsChanged;

    /// <inheritdoc />
    public IEnumerable<PID> RequiredPIDs => [VehicleSpeed];

    /// <summary>Gets the command that runs on the vehicle, if any.</summary>
    public object? CurrentOBDCommand { get; set; }

    /// <summary>Gets the command that stops reading the vehicle speed.</summary>
    public IRelayCommand StopMonitorCommand { get; }

    /// <summary>Gets a value indicating whether the vehicle speed is read.</summary>
    public bool IsMonitoring
    {
        get => isMonitoring;
        private set => SetProperty(ref isMonitoring, value);
    }

    /// <summary>Connects to the vehicle when needed and starts reading its speed; shows the error and returns false when it cannot.</summary>
    public async Task<bool> StartMonitorAsync()
    {
        try
        {
            if (!scanTool.IsConnected)
            {
                await scanTool.ConnectAsync();
            }
        }
        catch (Exception ex)
        {
            await errorService.HandleErrorAsync(ex);
            return false;
        }

        IsMonitoring = true;
        monitor.Register(this);
        return true;
    }

    void StopMonitor()
    {
        monitor.Unregister(this);
        IsMonitoring = false;
    }

    /// <inheritdoc />
    public void OnSetup()
    {
    }

    /// <inheritdoc />
    public void OnTearDown()
    {
    }

    /// <inheritdoc />
    public void OnFocused()
    {
    }

    /// <inheritdoc />
    public void OnLostFocus()
    {
    }
}

/// <summary>
/// The command that asks the user which parameters the monitor may read; while it is active, leaving the page keeps monitoring.
/// </summary>
public sealed class SetPIDMonitoringPermissionsCommand
{
    /// <summary>Gets or sets a value indicating whether the command is waiting for the user.</summary>
    public bool IsActive { get; set; }
}
