using OCTech.OBD2;
using OCTech.Utilities.Settings;

namespace OCTech.Utilities.TripManagement;

/// <summary>
/// The trip being recorded, if any.
/// </summary>
public interface ITripManager
{
    TripStatistics? TripStatistics { get; }
}

/// <summary>
/// What a trip records: the connection it started with and the speech settings of its alerts.
/// </summary>
public sealed record TripStatistics(ConnectionStatsRecord ConnectionStatsRecord, SpeechPreferences PreferencesRecord);

/// <summary>
/// The connection a trip started with.
/// </summary>
public sealed record ConnectionStatsRecord(DateTime Started, string? Vin);

/// <summary>
/// Records a trip while the scan tool is connected.
/// </summary>
public sealed class TripManager : ITripManager
{
    public TripManager(ScanTool scanTool, Preferences preferences) => scanTool.OnConnectionStateChanged += (_, _) =>
        TripStatistics = scanTool.IsConnected ? new(new(DateTime.UtcNow, scanTool.VehicleVIN), preferences.Speech) : null;

    public TripStatistics? TripStatistics { get; private set; }
}
