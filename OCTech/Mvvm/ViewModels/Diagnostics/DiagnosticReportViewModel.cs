using OCTech.OBD2;
using OCTech.Utilities.VehicleReporting;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

/// <summary>Reads the diagnostic report of the connected vehicle: vehicle, VIN, protocol, trouble codes and monitor status.</summary>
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
        Rows = (await VehicleReport.ReadAsync(ScanTool)).Rows;
        return $"Report of {DateTime.Now:g}";
    }
}
