/*
 * Holds a vehicle's supported PIDs per ECU and a list of name-value rows. ReadAsync queries
 * trouble codes, then monitor status, from the scan tool and turns them, with vehicle identity and
 * protocol, into rows.
 */
using OCTech.OBD2;

namespace OCTech.Utilities.VehicleReporting;

public class VehicleReport
{
    public Dictionary<string, List<byte>> SupportedPids { get; init; } = [];

    public IReadOnlyList<VehicleReportRow> Rows { get; private set; } = [];

    public virtual void ClearSupportedPidsReport() => SupportedPids.Clear();

    public static async Task<VehicleReport> ReadAsync(ScanTool scanTool)
    {
        var codes = await scanTool.ReadTroubleCodesAsync();
        var monitors = await scanTool.ReadMonitorStatusAsync();
        var rows = new List<VehicleReportRow>
        {
            new("Vehicle", scanTool.VehicleMake),
            new("VIN", scanTool.VehicleVIN ?? "Not reported"),
            new("Protocol", scanTool.AdapterConnectionState?.Protocol.Protocol ?? "Unknown"),
            new("Trouble codes", codes.IsEmpty ? "None" : string.Join(", ", codes.Codes.Select(c => $"{c.Code} ({c.Type})"))),
        };
        // Without monitor status the report has just the four identity and trouble-code rows.
        if (monitors is not null)
        {
            rows.Add(new("MIL", $"{(monitors.MilOn ? "On" : "Off")}, {monitors.DtcCount} codes"));
            // Unsupported monitors get no row.
            rows.AddRange(monitors.Monitors.Where(m => m.Supported).Select(m => new VehicleReportRow(m.Name, m.Complete ? "Complete" : "Incomplete")));
        }

        return new VehicleReport { Rows = rows };
    }
}

public sealed record VehicleReportRow(string Name, string Value)
{
    public override string ToString() => $"{Name}: {Value}";
}
