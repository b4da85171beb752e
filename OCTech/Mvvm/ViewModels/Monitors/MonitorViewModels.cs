/*
 * Defines four vehicle readings built on VehicleReadingViewModel. Each ReadAsync queries the scan
 * tool, refills its own collection and returns a one-line summary. The readiness view lists each
 * monitor's state. The oxygen-sensor and on-board monitoring views list test rows with pass and
 * fail counts. The vehicle information view lists the VIN and each ECU's calibration IDs and CVNs.
 */
using System.Collections.ObjectModel;
using OCTech.Mvvm.ViewModels.Diagnostics;
using OCTech.OBD2;
using OCTech.OBD2.Primitives;

namespace OCTech.Mvvm.ViewModels.Monitors;

public sealed class IMReadinessViewModel(ScanTool scanTool) : VehicleReadingViewModel(scanTool)
{
    bool thisDriveCycle;

    public ObservableCollection<string> Monitors { get; } = [];

    public bool ThisDriveCycle
    {
        get => thisDriveCycle;
        set
        {
            if (SetProperty(ref thisDriveCycle, value))
            {
                // Reloads when the flag changes; the task is not awaited, so the setter returns at
                // once.
                _ = RefreshAsync();
            }
        }
    }

    protected override async Task<string> ReadAsync()
    {
        var status = await ScanTool.ReadMonitorStatusAsync(ThisDriveCycle);
        Monitors.Clear();
        // The list is already cleared, so a vehicle without monitor data shows an empty list and
        // this message.
        if (status is null)
        {
            return "The vehicle does not report its monitors.";
        }

        foreach (var monitor in status.Monitors)
        {
            // An unsupported monitor shows Not supported whatever its completion; only supported
            // monitors show Complete or Incomplete.
            Monitors.Add($"{monitor.Name}: {(!monitor.Supported ? "Not supported" : monitor.Complete ? "Complete" : "Incomplete")}");
        }

        return $"MIL {(status.MilOn ? "on" : "off")}, {status.DtcCount} trouble codes";
    }
}

public sealed class OxygenSensorsViewModel(ScanTool scanTool) : VehicleReadingViewModel(scanTool)
{
    public ObservableCollection<MonitorTestRow> Tests { get; } = [];

    protected override async Task<string> ReadAsync()
    {
        var rows = (await ScanTool.ReadOxygenSensorTestsAsync()).Select(MonitorTestRow.From).ToList();
        if (rows.Count == 0)
        {
            // When no oxygen sensor tests come back, falls back to on-board tests with monitor ids
            // up to 0x10.
            rows = [.. (await ScanTool.ReadOnBoardTestsAsync()).Where(t => t.MonitorId <= 0x10).Select(MonitorTestRow.From)];
        }

        Tests.Clear();
        rows.ForEach(Tests.Add);
        // The summary counts failed rows, e.g. 6 rows with one failure gives "6 tests, 1 failed".
        return rows.Count == 0 ? "No oxygen sensor tests." : $"{rows.Count} tests, {rows.Count(r => !r.Passed)} failed";
    }
}

public sealed class OnBoardMonitoringViewModel(ScanTool scanTool) : VehicleReadingViewModel(scanTool)
{
    public ObservableCollection<MonitorTestRow> Tests { get; } = [];

    protected override async Task<string> ReadAsync()
    {
        var tests = await ScanTool.ReadOnBoardTestsAsync();
        Tests.Clear();
        foreach (var test in tests)
        {
            Tests.Add(MonitorTestRow.From(test));
        }

        return tests.Count == 0 ? "No on-board monitoring tests." : $"{tests.Count} tests, {tests.Count(t => !t.Passed)} failed";
    }
}

public sealed class VehicleInformationViewModel(ScanTool scanTool) : VehicleReadingViewModel(scanTool)
{
    public ObservableCollection<string> Rows { get; } = [];

    protected override async Task<string> ReadAsync()
    {
        var information = await ScanTool.ReadVehicleInformationAsync();
        Rows.Clear();
        Rows.Add("VIN: " + (information.Vin ?? "Not reported"));
        foreach (var ecu in information.Ecus)
        {
            // Uses the reported name when there is one, otherwise the name that EcuMessage gives
            // for the ECU.
            Rows.Add($"{ecu.Name ?? EcuMessage.NameOf(ecu.Ecu)} ({ecu.Ecu})");
            foreach (var id in ecu.CalibrationIds)
            {
                Rows.Add("Calibration ID: " + id);
            }

            foreach (var cvn in ecu.Cvns)
            {
                Rows.Add("CVN: " + cvn);
            }
        }

        return $"Vehicle information of {ScanTool.VehicleMake}";
    }
}
