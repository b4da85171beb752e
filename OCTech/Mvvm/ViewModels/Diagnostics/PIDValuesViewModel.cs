/*
 * Shows live PID values. While it has focus it registers with the monitor, asks for every PID the
 * scan tool supports, and keeps one row per full PID, updated on the main thread.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.ApplicationModel;
using OCTech.OBD2;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.Responses;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

public sealed class PIDValuesViewModel(ScanTool scanTool, IPIDMonitor monitor) : VehicleReadingViewModel(scanTool), IReadPIDs
{
    public ObservableCollection<PIDResponse> Values { get; } = [];

    public IEnumerable<PID> RequiredPIDs => ScanTool.SupportedPIDs;

    public event EventHandler? RequiredPIDsChanged;

    public override void OnFocused()
    {
        Status = ScanTool.IsConnected ? "Reading live values..." : NotConnectedMessage;
        monitor.NewPIDResponseArrived += OnResponse;
        monitor.Register(this);
    }

    public override void OnLostFocus()
    {
        monitor.Unregister(this);
        monitor.NewPIDResponseArrived -= OnResponse;
    }

    /// <summary>
    /// Refreshing does not read anything; it returns the current status unchanged.
    /// </summary>
    protected override Task<string> ReadAsync() => Task.FromResult(Status);

    void OnResponse(object? sender, PIDResponseEventArgs e) => MainThread.BeginInvokeOnMainThread(() =>
    {
        Status = "Live values";
        // The collection is copied to a list to search by full PID. A new PID is appended and a
        // known one is replaced in place, so the order is the order of first arrival.
        int index = Values.ToList().FindIndex(v => v.FullPID == e.PIDData.FullPID);
        if (index < 0)
        {
            Values.Add(e.PIDData);
        }
        else
        {
            Values[index] = e.PIDData;
        }
    });
}
