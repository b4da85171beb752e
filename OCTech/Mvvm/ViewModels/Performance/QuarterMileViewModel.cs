/*
 * Times acceleration runs from live speed samples and keeps the results. QuarterMileViewModel arms
 * on Start and waits for a sample at or below zero to mark a standstill. On the first moving
 * sample it starts integrating speed over time into distance, records the time at each preset
 * distance and each speed split, and stops once the selected distance is reached. A finished run
 * goes to QuarterMileDetailsViewModel, which keys each entry by run start and name and writes the
 * JSON file in app data only when FlushUnsavedChanges is called. DistanceInterval serves both as a
 * selectable option and as a recorded result.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using OCTech.AppCore.Services;
using OCTech.OBD2.Units;

namespace OCTech.Mvvm.ViewModels.Performance;

public sealed class QuarterMileViewModel : ObservableObject
{
    /// <summary>
    /// Split thresholds are compared after the sample is converted into the user's unit system, so
    /// the same numbers serve both metric and imperial units, and the split name carries the unit
    /// symbol.
    /// </summary>
    static readonly int[] SplitSpeeds = [30, 60, 100];
    readonly PerformanceViewModel performance;
    readonly QuarterMileDetailsViewModel details;
    readonly IUnitSystemProvider units;
    readonly IServiceProvider services;
    /// <summary>
    /// Intervals and splits of the run in progress. Both are cleared at each launch; AddRun copies
    /// their items into its dictionaries, so clearing them later leaves stored runs intact.
    /// </summary>
    readonly List<DistanceInterval> passed = [];
    readonly List<SpeedSplit> splits = [];
    DistanceInterval? selectedDistance;
    string status = "Pick a distance, then tap Start.";
    bool armed;
    /// <summary>
    /// standstill is the time of the latest stationary sample before launch; launch is the start of
    /// the run and stays null while waiting.
    /// </summary>
    DateTime? standstill, launch;
    /// <summary>
    /// Time and speed of the previous sample, used as the left side of each trapezoid step.
    /// </summary>
    DateTime lastTime;
    /// <summary>
    /// distance is in meters since launch.
    /// </summary>
    double lastKmh, distance;

    public QuarterMileViewModel(PerformanceViewModel performance, QuarterMileDetailsViewModel details, IUnitSystemProvider units, IServiceProvider services)
    {
        this.performance = performance;
        this.details = details;
        this.units = units;
        this.services = services;
        // Target distances in meters, in ascending order. AddSpeed relies on this order, so the
        // selected target is the last interval it records in a run.
        DistanceIntervals =
        [
            new("60 ft", 18.288), new("330 ft", 100.584), new("1/8 mile", 201.168), new("1000 ft", 304.8), new("1/4 mile", 402.336),
        ];
        foreach (var interval in DistanceIntervals)
        {
            // Keeps SelectedDistance in step with the option checked in the UI. A newly selected
            // interval becomes the target; a deselection clears the target only when it is the
            // current one, so the old option's deselect event arriving after a new selection does
            // not wipe it.
            interval.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(DistanceInterval.IsSelected) && (interval.IsSelected || interval == SelectedDistance))
                {
                    SelectedDistance = interval.IsSelected ? interval : null;
                }
            };
        }

        StartCommand = new AsyncRelayCommand(StartAsync);
        // The navigation service is resolved when the command runs; when none is registered the
        // command completes without navigating.
        ShowDetailsCommand = new AsyncRelayCommand(() => services.GetService<INavigationService>()?.Performance.ShowQuarterMileDetails() ?? Task.CompletedTask);
        performance.SpeedArrived += AddSpeed;
    }

    public IReadOnlyList<DistanceInterval> DistanceIntervals { get; }

    public DistanceInterval? SelectedDistance
    {
        get => selectedDistance;
        set => SetProperty(ref selectedDistance, value);
    }

    public string Status
    {
        get => status;
        private set => SetProperty(ref status, value);
    }

    public IAsyncRelayCommand StartCommand { get; }

    public IAsyncRelayCommand ShowDetailsCommand { get; }

    async Task StartAsync()
    {
        if (SelectedDistance is null)
        {
            Status = "Pick a distance first.";
            return;
        }

        // Arms only when monitoring starts. Clearing standstill and launch forces a fresh stop
        // before the next run can begin.
        if (await performance.StartMonitorAsync())
        {
            armed = true;
            standstill = launch = null;
            Status = "Stop the vehicle, then launch.";
        }
    }

    /// <summary>
    /// Handles each speed sample from PerformanceViewModel.SpeedArrived. Samples are ignored until
    /// armed with a target selected.
    /// </summary>
    public void AddSpeed(DateTime time, double kmh)
    {
        if (!armed || SelectedDistance is not { } target)
        {
            return;
        }

        if (launch is null)
        {
            // While waiting, each stationary sample moves the standstill time forward, so the run
            // is measured from the last moment the vehicle was stopped.
            if (kmh <= 0)
            {
                standstill = time;
                Status = "Ready: launch when you like.";
                return;
            }

            // Moving before any standstill was seen does not start a run.
            if (standstill is not { } start)
            {
                return;
            }

            // Launching from the standstill sample with lastKmh 0 makes the first step integrate
            // from rest rather than from the first moving sample.
            launch = lastTime = start;
            lastKmh = distance = 0;
            passed.Clear();
            splits.Clear();
        }

        var previous = distance;
        // Trapezoid rule: the average of two km/h speeds divided by 3.6 gives m/s, times elapsed
        // seconds gives meters. Example: standstill at 0 s and a sample of 10 km/h at 1 s add (0 +
        // 10) / 2 / 3.6 × 1 ≈ 1.39 m.
        distance += (lastKmh + kmh) / 2 / 3.6 * (time - lastTime).TotalSeconds;
        // Picks each interval up to the target that was crossed during this step; a long gap
        // between samples can cross several at once.
        foreach (var interval in DistanceIntervals.Where(i => i.Distance <= target.Distance && i.Distance > previous && i.Distance <= distance))
        {
            // Linear interpolation of the crossing time inside the step. Example: previous 15 m,
            // now 20 m, interval 18.288 m gives a fraction of 3.288 / 5 = 0.6576 of the step's
            // duration. The divisor is positive because an interval lies above previous and at or
            // below distance.
            var at = lastTime + (time - lastTime) * ((interval.Distance - previous) / (distance - previous));
            // The recorded speed is that of the current sample, not interpolated.
            passed.Add(new(interval.Name, interval.Distance) { RunStart = launch.Value, Seconds = (at - launch.Value).TotalSeconds, Speed = Format(kmh) });
        }

        var (speed, unit) = units.UnitSystem.Convert(kmh, Unit.KilometersPerHour);
        // Each split is recorded once, at the first sample whose converted speed reaches it,
        // without interpolation; the All check stops repeat entries on later samples.
        foreach (var split in SplitSpeeds.Where(s => s <= speed && splits.All(p => p.Speed != s)))
        {
            splits.Add(new() { RunStart = launch.Value, Speed = split, Name = $"0-{split} {unit.Symbol}", Seconds = (time - launch.Value).TotalSeconds });
        }

        lastTime = time;
        lastKmh = kmh;
        Status = $"{(time - launch.Value).TotalSeconds:0.0} s, {distance:0} m, {Format(kmh)}";
        // The target itself meets the crossing filter in this step, so passed.Last() is the
        // target's entry.
        if (distance >= target.Distance)
        {
            armed = false;
            details.AddRun(passed, splits);
            Status = passed.Last().ToString();
        }
    }

    /// <summary>
    /// Converts km/h into the user's unit, rounded to a whole number with the unit symbol.
    /// </summary>
    string Format(double kmh)
    {
        var (value, unit) = units.UnitSystem.Convert(kmh, Unit.KilometersPerHour);
        return $"{value:0} {unit.Symbol}";
    }
}

/// <summary>
/// A preset distance option that is also the record of one crossing in a run. IsSelected is
/// excluded from JSON, so only the result fields are persisted.
/// </summary>
public sealed class DistanceInterval(string name, double distance) : ObservableObject
{
    bool isSelected;

    public string Name { get; } = name;

    public double Distance { get; } = distance;

    public DateTime RunStart { get; set; }

    public double Seconds { get; set; }

    public string? Speed { get; set; }

    [JsonIgnore]
    public bool IsSelected
    {
        get => isSelected;
        set => SetProperty(ref isSelected, value);
    }

    public override string ToString() => $"{RunStart:g} {Name}: {Seconds:0.00} s at {Speed}";
}

public sealed class SpeedSplit
{
    public string Name { get; set; } = string.Empty;

    public int Speed { get; set; }

    public DateTime RunStart { get; set; }

    public double Seconds { get; set; }

    public override string ToString() => $"{RunStart:g} {Name}: {Seconds:0.00} s";
}

/// <summary>
/// History of finished runs, loaded from the JSON file when constructed and written back on demand.
/// </summary>
public sealed class QuarterMileDetailsViewModel
{
    readonly string path = Path.Combine(FileSystem.AppDataDirectory, "Performance", "QuarterMileRuns.json");
    /// <summary>
    /// Set by AddRun and cleared after a write; as a private field it is not serialized.
    /// </summary>
    bool unsaved;

    public QuarterMileDetailsViewModel()
    {
        if (File.Exists(path))
        {
            // PopulateObject fills the existing dictionaries of this instance from the file rather
            // than creating a new object.
            JsonConvert.PopulateObject(File.ReadAllText(path), this);
        }
    }

    public Dictionary<string, DistanceInterval> DistanceIntervals { get; } = new();

    public Dictionary<string, SpeedSplit> SpeedSplits { get; } = new();

    public void AddRun(IEnumerable<DistanceInterval> distances, IEnumerable<SpeedSplit> splits)
    {
        foreach (var interval in distances)
        {
            // The key joins the round-trip start timestamp and the name, so every run gets its own
            // entries and re-adding the same run overwrites instead of duplicating.
            DistanceIntervals[$"{interval.RunStart:O} {interval.Name}"] = interval;
        }

        foreach (var split in splits)
        {
            SpeedSplits[$"{split.RunStart:O} {split.Name}"] = split;
        }

        unsaved = true;
    }

    public void FlushUnsavedChanges()
    {
        if (unsaved)
        {
            // Creates the Performance folder on the first write.
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, JsonConvert.SerializeObject(this));
            unsaved = false;
        }
    }
}

/// <summary>
/// Observable collection carrying a key for grouped lists; ToString shows the key, or an empty
/// string when it is null.
/// </summary>
public sealed class Grouping<TKey, TItem>(TKey key, IEnumerable<TItem> items) : ObservableCollection<TItem>(items)
{
    public TKey Key { get; } = key;

    public override string ToString() => Key?.ToString() ?? string.Empty;
}
