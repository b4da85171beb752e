/*
 * View models for recorded trips: a filterable list with event and tag pickers, totals across all
 * trips, a live trip meter with configurable shown values, and the filter, event and tag dialogs.
 * The list owns one TripFilter that the filter and event dialogs edit and that each TripModel
 * reads when listing events. A Refresh after any dialog rebuilds the list from the manager through
 * that filter. Manager change events are moved to the main thread before bound collections are
 * touched.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Utilities.TripManagement;

namespace OCTech.Mvvm.ViewModels.Trips;

public sealed class TripModel(Trip trip, TripFilter filter) : ObservableObject
{
    public Trip Trip => trip;

    public string Title => trip.Start.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);

    public string Summary => string.Create(CultureInfo.CurrentCulture,
        $"{trip.DistanceKm:0.00} km in {trip.DrivingTime:hh\\:mm\\:ss}, {trip.AverageSpeedKmh:0.0} km/h average, {trip.FuelUsedL:0.00} L");

    public TripTag Tag => trip.Tag;

    /// <summary>
    /// An empty set of event types means no filtering, so every event is listed.
    /// </summary>
    public IReadOnlyList<string> Events => [.. trip.Events.Where(e => filter.EventTypes.Count == 0 || filter.EventTypes.Contains(e.Type))
        .Select(e => $"{e.Time.ToLocalTime():T} {e.Type}: {e.Description}")];

    /// <summary>
    /// Expose the protected change notifications so that callers outside the class can raise them.
    /// </summary>
    public void TestOnPropertyChanging(string propertyName) => OnPropertyChanging(propertyName);

    public void TestOnPropertyChanged(string propertyName) => OnPropertyChanged(propertyName);
}

public static class ViewModelService
{
    /// <summary>
    /// Lists the public instance properties declared on the type itself; inherited ones are not
    /// included.
    /// </summary>
    public static IEnumerable<string> GetPropertiesBoundToUi(Type type) =>
        type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly).Select(p => p.Name);
}

public sealed class TripCollectionViewModel : ObservableObject
{
    readonly ITripManager tripManager;
    TripModel? selectedTrip;

    public TripCollectionViewModel(ITripManager tripManager, IServiceProvider services)
    {
        this.tripManager = tripManager;
        // The dialog service is resolved on first use rather than at construction.
        var dialogs = new Lazy<IDialogService>(services.GetRequiredService<IDialogService>);
        tripManager.TripsChanged += (_, _) => MainThread.BeginInvokeOnMainThread(Refresh);
        FilterCommand = new AsyncRelayCommand(async () =>
        {
            if (await dialogs.Value.DisplayTripFilterAsync(Filter))
            {
                Refresh();
            }
        });
        EventsCommand = new AsyncRelayCommand(async () =>
        {
            // Offers every event type except the first enum value. It then replaces the filter's
            // set with what the TripEventSelectionViewModel from the container holds, and
            // refreshes the list whatever the dialog returned.
            await dialogs.Value.DisplayTripEventSelectionAsync(Enum.GetValues<TripEventType>()[1..], Filter.EventTypes);
            Filter.EventTypes.Clear();
            Filter.EventTypes.UnionWith(services.GetRequiredService<TripEventSelectionViewModel>().SelectedEventTypes);
            Refresh();
        });
        TagCommand = new AsyncRelayCommand(async () =>
        {
            // Only a selected trip with a picked tag is changed, and the manager is then asked to
            // save.
            if (selectedTrip != null && await dialogs.Value.DisplayTripTagPickerAsync(selectedTrip.Tag) is { } tag)
            {
                selectedTrip.Trip.Tag = tag;
                tripManager.Save();
            }
        });
        Refresh();
    }

    public TripFilter Filter { get; } = new();

    public ObservableCollection<TripModel> Trips { get; } = [];

    public TripModel? SelectedTrip
    {
        get => selectedTrip;
        set
        {
            if (SetProperty(ref selectedTrip, value))
            {
                OnPropertyChanged(nameof(HasSelectedTrip));
            }
        }
    }

    public bool HasSelectedTrip => selectedTrip != null;

    public ICommand FilterCommand { get; }

    public ICommand EventsCommand { get; }

    public ICommand TagCommand { get; }

    public void Refresh()
    {
        // The selection is remembered by trip Id because every model is rebuilt. If that trip no
        // longer passes the filter, the selection becomes null.
        var selected = selectedTrip?.Trip.Id;
        Trips.Clear();
        foreach (var trip in tripManager.Trips.Where(Filter.Matches))
        {
            Trips.Add(new TripModel(trip, Filter));
        }

        SelectedTrip = Trips.FirstOrDefault(t => t.Trip.Id == selected);
    }
}

public sealed class TripStatisticsViewModel(ITripManager tripManager) : ObservableObject
{
    public IReadOnlyList<string> Statistics { get; private set; } = [];

    public void Refresh()
    {
        var trips = tripManager.Trips;
        // Totals cover all trips, regardless of the list filter.
        double distance = trips.Sum(t => t.DistanceKm), fuel = trips.Sum(t => t.FuelUsedL);
        var time = TimeSpan.FromTicks(trips.Sum(t => t.DrivingTime.Ticks));
        // Driving time shows whole hours beyond 24, so 26 h 5 min gives 26:05:00. 120 km in 2 h
        // averages 60.0 km/h, and 6 L over 100 km gives 6.0 L/100 km. Speed and economy fall back
        // to 0 with no driving time, under 0.1 km or no trips. Per-tag lines follow, ordered by
        // tag.
        Statistics = [.. new FormattableString[]
        {
            $"Trips: {trips.Count}",
            $"Total distance: {distance:0.00} km",
            $"Total driving time: {(int)time.TotalHours:00}:{time:mm\\:ss}",
            $"Average speed: {(time.TotalHours > 0 ? distance / time.TotalHours : 0):0.0} km/h",
            $"Maximum speed: {(trips.Count > 0 ? trips.Max(t => t.MaxSpeedKmh) : 0):0} km/h",
            $"Total fuel: {fuel:0.00} L",
            $"Average fuel economy: {(distance >= 0.1 ? fuel * 100 / distance : 0):0.0} L/100 km",
        }.Select(s => s.ToString(CultureInfo.CurrentCulture)),
        .. trips.GroupBy(t => t.Tag).OrderBy(g => g.Key).Select(g => string.Create(CultureInfo.CurrentCulture, $"{g.Key}: {g.Count()} trips, {g.Sum(t => t.DistanceKm):0.00} km"))];
        OnPropertyChanged(nameof(Statistics));
    }
}

public sealed class TripMeterViewModel : ObservableObject
{
    readonly TripManager tripManager;
    readonly TripService tripService;

    public TripMeterViewModel(TripManager tripManager, TripService tripService)
    {
        this.tripManager = tripManager;
        this.tripService = tripService;
        tripManager.TripsChanged += (_, _) => MainThread.BeginInvokeOnMainThread(Refresh);
    }

    public string Status { get; private set; } = string.Empty;

    public IReadOnlyList<string> Values { get; private set; } = [];

    /// <summary>
    /// Status is set before the meter is awaited, but both are announced only after the values
    /// arrive. The shown names are read before the await.
    /// </summary>
    public async void Refresh()
    {
        var trip = tripManager.CurrentTrip;
        Status = trip == null ? "No trip is being recorded" : $"Trip since {trip.Start.ToLocalTime():T}";
        var shown = tripService.ShownMeterItems;
        Values = trip == null ? [] : [.. (await tripService.GetTripMeter(trip)).Values.Where(v => shown.Contains(v.Name)).Select(v => $"{v.Name}: {v.Value}")];
        OnPropertyChanged(nameof(Status));
        OnPropertyChanged(nameof(Values));
    }
}

public sealed class TripMeterModel
{
    public TripMeterModel(TripService tripService, TripMeter tripMeter)
    {
        var shown = tripService.ShownMeterItems;
        // Each criterion gets a callback that rewrites the shown list from every criterion
        // currently marked. The property is referenced lazily, so it is assigned by the time a
        // toggle runs.
        ConfigurationCriteria = [.. tripMeter.Values.Select(v => new MeterCriterion(v.Name, v.Value, shown.Contains(v.Name),
            () => tripService.ShownMeterItems = [.. ConfigurationCriteria!.Where(c => c.IsShown).Select(c => c.Name)]))];
    }

    public IReadOnlyList<MeterCriterion> ConfigurationCriteria { get; }
}

public sealed class MeterCriterion(string name, string value, bool isShown, Action changed) : ObservableObject
{
    public string Name => name;

    public string Value => value;

    public bool IsShown
    {
        get => isShown;
        set
        {
            // Stores the value and notifies the owner on every set, even when unchanged; no
            // PropertyChanged is raised.
            isShown = value;
            changed();
        }
    }
}

public static class CaptionModel
{
    /// <summary>
    /// With 3 of 8 criteria marked, the caption ends in "3 of 8 values shown".
    /// </summary>
    public static string Create(TripMeter tripMeter, IReadOnlyList<MeterCriterion> criteria) =>
        $"Trip of {tripMeter.Trip.Start.ToLocalTime():g}: {criteria.Count(c => c.IsShown)} of {criteria.Count} values shown";
}

public sealed class TripFilterViewModel : ICloseableAsync
{
    TripFilter filter = new();

    /// <summary>
    /// Index 0 is All, so index n picks the tag whose value is n - 1.
    /// </summary>
    public IReadOnlyList<string> TagNames { get; } = ["All", .. Enum.GetNames<TripTag>()];

    public int TagIndex { get; set; }

    public DateTime From { get; set; }

    public ICommand ApplyCommand => new RelayCommand(() =>
    {
        // A From of DateTime.MinValue clears the date. The change is written into the TripFilter
        // passed to InitializeAsync, so the caller's filter is edited in place.
        filter.From = From == DateTime.MinValue ? null : From;
        filter.Tag = TagIndex <= 0 ? null : (TripTag)(TagIndex - 1);
    });

    public Task InitializeAsync(TripFilter tripFilter)
    {
        filter = tripFilter;
        From = tripFilter.From ?? DateTime.MinValue;
        // Maps the tag to its list index, so tag value 1 becomes index 2; no tag selects All.
        TagIndex = tripFilter.Tag is { } tag ? (int)tag + 1 : 0;
        return Task.CompletedTask;
    }

    public event AsyncEventHandler? CloseRequested;

    public Task CloseAsync() => Task.CompletedTask;
}

public sealed class TripEventSelectionViewModel : ICloseableAsync
{
    TripEventType[] offered = [];

    public ObservableCollection<string> Options { get; } = [];

    public HashSet<TripEventType> SelectedEventTypes { get; } = [];

    public ICommand ToggleCommand => new RelayCommand<string>(option =>
    {
        // Strips the four-character check-box prefix added by Show, so "[x] " plus a name parses
        // back to that name. A second toggle removes the type again.
        var type = Enum.Parse<TripEventType>(option![4..]);
        if (!SelectedEventTypes.Remove(type))
        {
            SelectedEventTypes.Add(type);
        }

        Show();
    });

    public Task InitializeAsync(TripEventType[] allEventTypes)
    {
        offered = allEventTypes;
        // Starting with an empty selection also builds the option list.
        return UpdateEventFilters([]);
    }

    public Task UpdateEventFilters(TripEventType[] eventTypes)
    {
        SelectedEventTypes.Clear();
        SelectedEventTypes.UnionWith(eventTypes);
        Show();
        return Task.CompletedTask;
    }

    public Task CleanupAsync()
    {
        Options.Clear();
        return Task.CompletedTask;
    }

    public event AsyncEventHandler? CloseRequested;

    public Task CloseAsync() => Task.CompletedTask;

    void Show()
    {
        Options.Clear();
        foreach (var type in offered)
        {
            // Rebuilds every option so the check marks follow the selection set.
            Options.Add((SelectedEventTypes.Contains(type) ? "[x] " : "[ ] ") + type);
        }
    }
}

public sealed class TripTagOptionGroup(string key, IEnumerable<TripTagOption> options) : List<TripTagOption>(options)
{
    public string Key => key;
}

public sealed record TripTagOption(TripTag Tag, bool IsSelected);

public sealed class TripTagSelectorViewModel : IModalResult
{
    TripTag? selectedTag;

    /// <summary>
    /// Setting the tag builds the option list up front.
    /// </summary>
    public TripTagSelectorViewModel() => SelectedTag = null;

    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>
    /// Assigning a page also makes this view model its binding context.
    /// </summary>
    public Page? StartPage { get; set { field = value; value?.BindingContext = this; } }

    public object? Result => SelectedTag;

    public TripTagOption? SelectedOption
    {
        // Reads as null so the list keeps no highlighted row; setting a value picks that tag and
        // closes.
        get => null;
        set
        {
            if (value != null)
            {
                Select(value);
            }
        }
    }

    public ObservableCollection<TripTagOptionGroup> TripTagOptions { get; } = [];

    public TripTag? SelectedTag
    {
        get => selectedTag;
        set
        {
            selectedTag = value;
            TripTagOptions.Clear();
            // Rebuilds one group holding every tag except the first enum value, and marks the one
            // equal to the new value.
            TripTagOptions.Add(new TripTagOptionGroup("Tag", Enum.GetValues<TripTag>()[1..].Select(t => new TripTagOption(t, t == value))));
        }
    }

    public void Select(TripTagOption option)
    {
        SelectedTag = option.Tag;
        // Closes with a true result; Result then returns the chosen tag.
        Closed?.Invoke(this, new ClosedEventArgs(true));
    }
}
