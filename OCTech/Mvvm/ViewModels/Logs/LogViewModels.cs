/*
 * View models for browsing recorded logs: a list that mixes CSV and data logs, detail pages that
 * summarize each kind, and a polling message viewer. LogFilesViewModel refreshes on the
 * LoggingManager's change event and routes opens to navigation, which reports back whether the
 * file changed so the list can be reloaded. Detail views derive row previews, per-column minimum
 * and maximum values and a route summary when SetLogFile is called, and need a file set before
 * their derived properties are read.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using OCTech.AppCore.Services;
using OCTech.Core.Logging;
using OCTech.Mvvm.ViewModels.Logs.DataLogging;
using OCTech.OBD2;
using OCTech.OBD2.Units;
using OCTech.Utilities.Logging;
using OCTech.Utilities.Logging.Csv;
using OCTech.Utilities.Logging.Data;

namespace OCTech.Mvvm.ViewModels.Logs;

public sealed class LogFilesViewModel : ObservableObject
{
    readonly LoggingManager loggingManager;
    readonly IServiceProvider services;

    public LogFilesViewModel(LoggingManager loggingManager, IServiceProvider services)
    {
        this.loggingManager = loggingManager;
        this.services = services;
        // Refresh is posted to the main thread because it mutates a bound collection, whichever
        // thread raises the event.
        loggingManager.LogFilesChanged += (_, _) => MainThread.BeginInvokeOnMainThread(Refresh);
        OpenCommand = new AsyncRelayCommand<object>(OpenAsync);
        PlayCommand = new RelayCommand<DataLogFileMetadata>(Play);
    }

    public event EventHandler? PlaybackOpened;

    public ObservableCollection<object> LogFiles { get; } = [];

    /// <summary>
    /// While a recording is active, the status names it; otherwise it shows how many files are
    /// listed.
    /// </summary>
    public string Status => loggingManager.CurrentLogName is { } name ? $"Recording {name}" : $"{LogFiles.Count} log files";

    public ICommand OpenCommand { get; }

    public ICommand PlayCommand { get; }

    public void Refresh()
    {
        LogFiles.Clear();
        // CSV entries come first, then data logs; casting to object lets both item types share one
        // list.
        foreach (var file in loggingManager.CsvLogFiles.Cast<object>().Concat(loggingManager.DataLogFiles))
        {
            LogFiles.Add(file);
        }

        // Status depends on the file count, so it is re-announced after each rebuild.
        OnPropertyChanged(nameof(Status));
    }

    async Task OpenAsync(object? file)
    {
        var navigation = services.GetRequiredService<INavigationService>().Log;
        // Each file kind opens its own details page. A true result means the page reported a
        // change, and notifying the manager triggers the Refresh subscribed in the constructor.
        // Any other object type yields false and nothing happens.
        if (file is CSVLogDisplayItem csv ? await navigation.ShowLogFileDetails(csv) : file is DataLogFileMetadata data && await navigation.ShowDataLogFileDetails(data))
        {
            loggingManager.NotifyLogFilesChanged();
        }
    }

    void Play(DataLogFileMetadata? file)
    {
        try
        {
            // PlaybackOpened is raised only after the playback view model has opened the file
            // without throwing.
            services.GetRequiredService<DataLoggingPlaybackViewModel>().OpenDataLogFile(file!, services.GetRequiredService<IPIDMonitor>());
            PlaybackOpened?.Invoke(this, EventArgs.Empty);
        }
        catch (Exception e) when (e is InvalidDataException or IOException)
        {
            services.GetRequiredService<IErrorService>().ShowError("Playback", e.Message);
        }
    }
}

public sealed class OrientationHelper
{
    /// <summary>
    /// Any orientation other than Landscape, including an unknown one, counts as portrait.
    /// </summary>
    public bool IsPortrait() => DeviceDisplay.MainDisplayInfo.Orientation != DisplayOrientation.Landscape;
}

public interface ILogFileDetailsViewModel
{
    string FileName { get; }

    OrientationHelper OrientationHelper { get; }
}

public sealed class LogFileDetailsViewModel(IErrorService errorService) : ObservableObject, ILogFileDetailsViewModel, IClosable<ClosedEventArgs>
{
    CSVLogDisplayItem? logFile;

    public event EventHandler<ClosedEventArgs>? Closed;

    public string FileName => logFile?.Name ?? string.Empty;

    public OrientationHelper OrientationHelper { get; } = new();

    public bool DidFileChange { get; private set; }

    public string NewFileName { get; set; } = string.Empty;

    public string Summary { get; private set; } = string.Empty;

    public IReadOnlyList<string> Rows { get; private set; } = [];

    public IReadOnlyList<string> MinMaxValues { get; private set; } = [];

    public string Route { get; private set; } = string.Empty;

    public ICommand RenameCommand => new RelayCommand(Rename);

    /// <summary>
    /// Deletes the file on disk, marks the file as changed and closes the page with a true result.
    /// </summary>
    public ICommand DeleteCommand => new RelayCommand(() =>
    {
        File.Delete(logFile!.FullPath);
        DidFileChange = true;
        Closed?.Invoke(this, new ClosedEventArgs(true));
    });

    /// <summary>
    /// Loads a CSV log and derives every summary property from it. The first column is treated as
    /// the time and the last two as latitude and longitude.
    /// </summary>
    public void SetLogFile(CSVLogDisplayItem csvLogDisplayItem)
    {
        logFile = csvLogDisplayItem;
        NewFileName = csvLogDisplayItem.Name;
        try
        {
            var (columns, rows) = csvLogDisplayItem.Read();
            // Returns null for a missing cell or for text that is not an invariant-culture number,
            // so gaps do not break the statistics.
            double? Value(string[] row, int i) => i < row.Length && double.TryParse(row[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : null;
            // Uses the first cell of the first and last rows, e.g. "120 rows from 10:00:00 to
            // 10:12:00".
            Summary = rows.Count == 0 ? "No rows" : $"{rows.Count} rows from {rows[0][0]} to {rows[^1][0]}";
            // Previews at most five rows, with cells joined by two spaces.
            Rows = [.. rows.Take(5).Select(r => string.Join("  ", r))];
            // Column 0 is skipped, so index i maps back to row cell i + 1; with columns Time,
            // Speed, Rpm, Speed reads cell 1. A column whose cells never parse shows "no values".
            MinMaxValues = [.. columns.Skip(1).Select((c, i) => rows.Select(r => Value(r, i + 1)).OfType<double>().ToList() is { Count: > 0 } values
                ? string.Create(CultureInfo.CurrentCulture, $"{c}: min {values.Min():0.##}, max {values.Max():0.##}") : $"{c}: no values")];
            // Rows without a parseable latitude are dropped, but the longitude of a kept row may
            // still be null.
            var route = rows.Select(r => (Lat: Value(r, columns.Length - 2), Lon: Value(r, columns.Length - 1))).Where(p => p.Lat.HasValue).ToList();
            Route = route.Count == 0 ? "No route" : FormattableString.Invariant($"Route: {route.Count} points from {route[0].Lat:0.0000}, {route[0].Lon:0.0000} to {route[^1].Lat:0.0000}, {route[^1].Lon:0.0000}");
        }
        catch (Exception e) when (e is InvalidDataException or IOException)
        {
            // On a read failure, the message becomes the summary and the other properties keep
            // what they held before.
            Summary = e.Message;
        }
    }

    /// <summary>
    /// Renames the file within its folder and adds .csv to the new name. An empty name, an invalid
    /// character or an existing target, including the file's current name, is rejected with an
    /// error and nothing is moved.
    /// </summary>
    void Rename()
    {
        var name = NewFileName.Trim();
        var path = Path.Combine(Path.GetDirectoryName(logFile!.FullPath)!, name + ".csv");
        if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || File.Exists(path))
        {
            errorService.ShowError("Rename", $"\"{name}\" cannot be used as a file name.");
            return;
        }

        File.Move(logFile.FullPath, path);
        // The display item is updated in place after the move, so the page and the list show the
        // new name.
        logFile.FullPath = path;
        logFile.Name = name;
        DidFileChange = true;
    }
}

public sealed record ItemPropertyValuePair(DataLogItem Item, double Min, double Max)
{
    /// <summary>
    /// Formats numbers with at most two decimals in the current culture, e.g. "Speed: min 0, max
    /// 88.5".
    /// </summary>
    public override string ToString() => string.Create(CultureInfo.CurrentCulture, $"{Item}: min {Min:0.##}, max {Max:0.##}");
}

public sealed record MinMaxValue(ItemPropertyValuePair? CurrentItemPropertyValuePair)
{
    /// <summary>
    /// Requires a non-null pair and forwards the pair's text.
    /// </summary>
    public override string ToString() => CurrentItemPropertyValuePair!.ToString();
}

public sealed class LastUpdatedItemProperty
{
    public ItemPropertyValuePair? Value { get; set; }

    public bool IsEnabled { get; set; }
}

public sealed class TimestampedDataEntryCollectionViewModel(UnitSystem unitsSystem)
{
    public UnitSystem UnitsSystem => unitsSystem;

    public IReadOnlyList<DataLogItem> Items { get; set; } = [];

    public List<DataLogEntry> EntryCollection { get; set; } = [];

    public LastUpdatedItemProperty LastUpdatedItemProperty { get; } = new();

    /// <summary>
    /// Builds one line per entry for at most 100 entries: the local time with tenths of a second,
    /// then the value and unit of each item present in that entry. TrimEnd drops the trailing space
    /// when a unit is empty.
    /// </summary>
    public IEnumerable<string> Readings => EntryCollection.Take(100).Select(e => string.Join("  ",
        Items.Where(i => e.V.ContainsKey(i.Key)).Select(i => string.Create(CultureInfo.CurrentCulture, $"{e.V[i.Key]:0.##} {i.Unit}").TrimEnd()).Prepend($"{e.T.ToLocalTime():HH:mm:ss.f}")));

    /// <summary>
    /// Copies both lists and gives each entry a new V built from the old one, so changing values in
    /// the clone leaves the source entries alone. The DataLogItem objects themselves are shared.
    /// </summary>
    public TimestampedDataEntryCollectionViewModel CloneDeep() =>
        new(unitsSystem) { Items = [.. Items], EntryCollection = [.. EntryCollection.Select(e => e with { V = new(e.V) })] };
}

public sealed class DataLogFileDetailsViewModel(IUnitSystemProvider unitSystemProvider) : ObservableObject, ILogFileDetailsViewModel
{
    /// <summary>
    /// Number of reading lines shown, starting at five.
    /// </summary>
    int cutoff = 5;

    public DataLogFileMetadata DataLogFileMetadata { get; private set; } = null!;

    public string FileName => DataLogFileMetadata?.Name ?? string.Empty;

    public OrientationHelper OrientationHelper { get; } = new();

    public bool DidFileChange { get; private set; }

    public UnitSystem UnitsSystem => unitSystemProvider.UnitSystem;

    public TimestampedDataEntryCollectionViewModel TimestampedItem { get; private set; } = null!;

    public List<(string, MinMaxValue)> CollectionOfMinMaxValues { get; private set; } = [];

    /// <summary>
    /// Page 0 is a summary and each item with values adds one more page, which is why Count is one
    /// larger than the min/max list.
    /// </summary>
    public IReadOnlyList<string> Pages => [$"{FileName}: {TimestampedItem.EntryCollection.Count} readings of {CollectionOfMinMaxValues.Count} items", .. CollectionOfMinMaxValues.Select(m => m.Item2.ToString())];

    public int Count => CollectionOfMinMaxValues.Count + 1;

    public double Cutoff
    {
        get => cutoff;
        set
        {
            // The value is truncated and kept at least 1: 0.7 becomes 1 and 7.9 becomes 7.
            // Readings is re-announced because it depends on the cutoff.
            cutoff = Math.Max(1, (int)value);
            OnPropertyChanged(nameof(Readings));
        }
    }

    /// <summary>
    /// Yields at most cutoff lines, and never more than the 100 that Readings builds.
    /// </summary>
    public IEnumerable<string> Readings => TimestampedItem.Readings.Take(cutoff);

    /// <summary>
    /// Uses the entries that carry LAT and reads LAT and LON from the first and last of them,
    /// formatted with four decimals in the invariant culture.
    /// </summary>
    public string Route => TimestampedItem.EntryCollection.Where(e => e.V.ContainsKey("LAT")).ToList() is { Count: > 0 } route
        ? FormattableString.Invariant($"Route: {route.Count} points from {route[0].V["LAT"]:0.0000}, {route[0].V["LON"]:0.0000} to {route[^1].V["LAT"]:0.0000}, {route[^1].V["LON"]:0.0000}")
        : "No route";

    /// <summary>
    /// Must be called before any derived property is read. LAT and LON are left out of the min/max
    /// list, items with no recorded value are dropped, and the unit system is captured at the time
    /// of this call.
    /// </summary>
    public void SetLogFile(DataLogFileMetadata dataLogFileMetadata)
    {
        DataLogFileMetadata = dataLogFileMetadata;
        var entries = dataLogFileMetadata.Entries;
        TimestampedItem = new(UnitsSystem) { Items = dataLogFileMetadata.Items, EntryCollection = [.. entries] };
        CollectionOfMinMaxValues = [.. dataLogFileMetadata.Items.Where(i => i.Key is not ("LAT" or "LON"))
            .Select(i => (i, Values: entries.Where(e => e.V.ContainsKey(i.Key)).Select(e => e.V[i.Key]).ToList()))
            .Where(p => p.Values.Count > 0)
            .Select(p => (p.i.Key, new MinMaxValue(new ItemPropertyValuePair(p.i, p.Values.Min(), p.Values.Max()))))];
    }
}

public sealed class MessagesViewModel(IMessageLogService messageLogService)
{
    /// <summary>
    /// Source of the current polling loop's token; it is replaced on each start.
    /// </summary>
    CancellationTokenSource? polling;

    public ObservableCollection<string> Messages { get; } = [];

    /// <summary>
    /// Cancels any earlier loop, then every 500 ms appends only the messages past the current
    /// count, treating the service's list as append-only. The delay itself cannot be cancelled, so
    /// a stop takes effect after up to one more delay, and the returned task completes only after
    /// StopPolling.
    /// </summary>
    public async Task StartPollingAsync()
    {
        StopPolling();
        var token = (polling = new CancellationTokenSource()).Token;
        while (!token.IsCancellationRequested)
        {
            foreach (var message in messageLogService.GetMessages().Skip(Messages.Count))
            {
                Messages.Add(message);
            }

            await Task.Delay(500, CancellationToken.None);
        }
    }

    public void StopPolling() => polling?.Cancel();
}
