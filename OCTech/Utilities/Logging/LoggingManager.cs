/*
 * Records the live values of selected PIDs into two files per connection, a CSV file and a
 * JSON-lines data log, and lists existing logs. Connecting opens both files, named by local time,
 * and disconnecting closes them; scan tool and monitor events drive all of it. Responses are kept
 * in latest, the newest one per PID, and each completed frame writes one row. The header is
 * written only once every logged PID that the scan tool supports has answered. All file and state
 * changes happen under a lock on latest.
 */
using System.Globalization;
using Newtonsoft.Json;
using OCTech.OBD2;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Logging.Csv;
using OCTech.Utilities.Logging.Data;
using OCTech.Utilities.Services;
using OCTech.Utilities.Settings;

namespace OCTech.Utilities.Logging;

public sealed class LoggingManager : IReadPIDs
{
    readonly ScanTool scanTool;
    readonly IPIDMonitor monitor;
    readonly Preferences preferences;
    readonly IDirectoryService directoryService;
    readonly GeoLocationServiceBase geoLocationService;
    /// <summary>
    /// Newest response per PID key; also serves as the lock object for all logging state.
    /// </summary>
    readonly Dictionary<string, PIDResponse> latest = [];
    /// <summary>
    /// The PIDs chosen for logging, fixed when a log opens and exposed to the monitor as
    /// RequiredPIDs.
    /// </summary>
    List<PID> logged = [];
    /// <summary>
    /// Null until the header has been written for the current log.
    /// </summary>
    List<DataLogItem>? columns;
    StreamWriter? csv, data;
    string? name;

    public LoggingManager(ScanTool scanTool, IPIDMonitor monitor, Preferences preferences, IDirectoryService directoryService, GeoLocationServiceBase geoLocationService)
    {
        this.scanTool = scanTool;
        this.monitor = monitor;
        this.preferences = preferences;
        this.directoryService = directoryService;
        this.geoLocationService = geoLocationService;
        scanTool.OnConnectionStateChanged += (_, _) => Update();
        monitor.NewPIDResponseArrived += (_, e) =>
        {
            lock (latest) latest[e.PIDData.FullPID] = e.PIDData;
        };
        monitor.PIDFrameCompleted += (_, _) => WriteRow();
    }

    public event EventHandler? RequiredPIDsChanged;

    public event EventHandler? LogFilesChanged;

    public IEnumerable<PID> RequiredPIDs => logged;

    public string? CurrentLogName => name;

    public IReadOnlyList<CSVLogDisplayItem> CsvLogFiles =>
        [.. Directory.GetFiles(directoryService.VehicleDataDirectory, "*.csv").OrderDescending().Select(p => new CSVLogDisplayItem { Name = Path.GetFileNameWithoutExtension(p), FullPath = p })];

    /// <summary>
    /// Newest first by file name, which starts with the timestamp; unreadable files are dropped.
    /// </summary>
    public IReadOnlyList<DataLogFileMetadata> DataLogFiles =>
        [.. Directory.GetFiles(directoryService.DatabaseDirectory, "*" + DataLogFileMetadata.Extension).OrderDescending().Select(TryOpen).OfType<DataLogFileMetadata>()];

    public void NotifyLogFilesChanged() => LogFilesChanged?.Invoke(this, EventArgs.Empty);

    static DataLogFileMetadata? TryOpen(string path)
    {
        try
        {
            return new DataLogFileMetadata(path, null, null);
        }
        catch (Exception e) when (e is InvalidDataException or IOException)
        {
            return null;
        }
    }

    void Update()
    {
        lock (latest)
        {
            if (scanTool.IsConnected && csv == null)
            {
                // Keys are parsed as hex after their first two characters; unparseable keys and
                // null results from StandardPIDs.Get are dropped.
                logged = [.. preferences.PIDs.LoggedPIDs.Select(k => int.TryParse(k.AsSpan(2), NumberStyles.HexNumber, null, out var id) ? StandardPIDs.Get(id) : null).OfType<PID>()];
                // A local-time name shared by both files, which sorts by time when compared as
                // text.
                name = $"OBDLog_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}";
                csv = new StreamWriter(Path.Combine(directoryService.VehicleDataDirectory, name + ".csv")) { AutoFlush = true };
                data = new StreamWriter(Path.Combine(directoryService.DatabaseDirectory, name + DataLogFileMetadata.Extension)) { AutoFlush = true };
                columns = null;
                // Cleared so that values from an earlier connection cannot reach the new header.
                latest.Clear();
            }
            else if (!scanTool.IsConnected && csv != null)
            {
                csv.Dispose();
                data!.Dispose();
                csv = data = null;
                name = null;
                logged = [];
            }
            else
            {
                // No connection transition happened, so no events are raised.
                return;
            }
        }

        // Runs outside the lock. After a disconnect logged is empty, so this branch unregisters.
        if (logged.Count > 0)
        {
            _ = geoLocationService.StartAsync();
            monitor.Register(this);
        }
        else
        {
            monitor.Unregister(this);
        }

        RequiredPIDsChanged?.Invoke(this, EventArgs.Empty);
        NotifyLogFilesChanged();
    }

    void WriteRow()
    {
        lock (latest)
        {
            // Skips while no log is open or no value has arrived. Before the header exists, it
            // also skips while any logged PID that the scan tool reports as supported has not
            // answered yet, so the header lists every such PID.
            if (csv == null || latest.Count == 0 || columns == null && logged.Any(p => scanTool.SupportedPidNumbers.Contains((byte)p.Id) && !latest.ContainsKey(p.FullPIDString)))
            {
                return;
            }

            if (columns == null)
            {
                // Only logged PIDs that have a value become columns, followed by latitude and
                // longitude.
                columns = [.. logged.Where(p => latest.ContainsKey(p.FullPIDString)).Select(p => new DataLogItem(p.FullPIDString, p.Name, latest[p.FullPIDString].Unit)),
                    new("LAT", "Latitude", "°"), new("LON", "Longitude", "°")];
                // The CSV header starts with "Time", which CSVLogDisplayItem.Read checks for.
                csv.WriteLine(string.Join(",", columns.Select(c => $"\"{c}\"").Prepend("\"Time\"")));
                data!.WriteLine(JsonConvert.SerializeObject(columns));
            }

            var location = geoLocationService.CurrentLocation;
            var values = columns.Select(c => c.Key switch
            {
                "LAT" => location?.Latitude,
                "LON" => location?.Longitude,
                _ => latest.TryGetValue(c.Key, out var r) ? r.Value : (double?)null,
            }).ToList();
            var now = DateTime.UtcNow;
            // Writes up to five decimals in invariant culture, so 12.3456789 becomes 12.34568 and
            // 3.0 becomes 3; a missing value leaves an empty field. Time is written in UTC in
            // round-trip format.
            csv.WriteLine(string.Join(",", values.Select(v => v?.ToString("0.#####", CultureInfo.InvariantCulture) ?? "").Prepend(now.ToString("O"))));
            // The data line keeps only the columns that have a value.
            data!.WriteLine(JsonConvert.SerializeObject(new DataLogEntry(now,
                columns.Zip(values).Where(p => p.Second.HasValue).ToDictionary(p => p.First.Key, p => p.Second!.Value))));
        }
    }
}
