/*
 * Reads a full vehicle report through the scan tool, shows its rows, and sets a status line
 * stamped with the local time of the read.
 */
using OCTech.OBD2;
using OCTech.Utilities.VehicleReporting;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

public sealed class DiagnosticReportViewModel(ScanTool scanTool) : VehicleReadingViewModel(scanTool)
{
    IReadOnlyList<VehicleReportRow> rows = [];

    public IReadOnlyList<VehicleReportRow> Rows
    {
        get => rows;
        private set => SetProperty(ref rows, value);
    }

    protected override async Task<string> ReadAsync()
    {
        // Rows raises a change only when a different list is set.
        Rows = (await VehicleReport.ReadAsync(ScanTool)).Rows;
        return $"Report of {DateTime.Now:g}";
    }
}
