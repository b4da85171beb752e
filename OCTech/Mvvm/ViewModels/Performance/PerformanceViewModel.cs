/*
 * Supplies vehicle speed samples for performance timing. StartMonitorAsync connects the scan tool
 * if needed and registers this view model with the PID monitor, which is given its RequiredPIDs.
 * While monitoring is on, each mode 1 response with the speed PID's id is converted to km/h. It is
 * then raised as SpeedArrived on the main thread. StopMonitorCommand unregisters the view model
 * and clears the monitoring flag.
 */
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

public sealed class PerformanceViewModel : ObservableObject, ILifecycleResponder, IReadPIDs
{
    static readonly PID VehicleSpeed = StandardPIDs.Get(0x0D)!;
    readonly ScanTool scanTool;
    readonly IPIDMonitor monitor;
    readonly IErrorService errorService;
    bool isMonitoring;

    public PerformanceViewModel(ScanTool scanTool, IPIDMonitor monitor, IErrorService errorService)
    {
        this.scanTool = scanTool;
        this.monitor = monitor;
        this.errorService = errorService;
        StopMonitorCommand = new RelayCommand(StopMonitor);
        monitor.NewPIDResponseArrived += (_, e) =>
        {
            // Ignores responses while not monitoring and any response other than mode 1 with the
            // speed PID's id.
            if (isMonitoring && e.PIDData.PID.Mode == 1 && e.PIDData.PID.Id == VehicleSpeed.Id)
            {
                var kmh = e.PIDData.ValueUnit.ConvertTo(e.PIDData.Value, Unit.KilometersPerHour);
                // Converts before dispatching, so listeners always get km/h, and they run on the
                // main thread.
                MainThread.BeginInvokeOnMainThread(() => SpeedArrived?.Invoke(e.PIDData.Timestamp, kmh));
            }
        };
    }

    public event Action<DateTime, double>? SpeedArrived;

    public event EventHandler? RequiredPIDsChanged;

    public IEnumerable<PID> RequiredPIDs => [VehicleSpeed];

    public object? CurrentOBDCommand { get; set; }

    public IRelayCommand StopMonitorCommand { get; }

    public bool IsMonitoring
    {
        get => isMonitoring;
        private set => SetProperty(ref isMonitoring, value);
    }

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
            // Any connection failure goes to the error service and returns false, so callers such
            // as DeltaSpeedViewModel stay unarmed.
            await errorService.HandleErrorAsync(ex);
            return false;
        }

        // Sets the flag before registering, so responses from the first reads are already
        // accepted.
        IsMonitoring = true;
        monitor.Register(this);
        return true;
    }

    void StopMonitor()
    {
        monitor.Unregister(this);
        IsMonitoring = false;
    }

    public void OnSetup()
    {
    }

    public void OnTearDown()
    {
    }

    public void OnFocused()
    {
    }

    public void OnLostFocus()
    {
    }
}

public sealed class SetPIDMonitoringPermissionsCommand
{
    public bool IsActive { get; set; }
}
