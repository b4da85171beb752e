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

/// <summary>
/// A trip as the trip list shows it.
/// </summary>
public sealed class TripModel(Trip trip, TripFilter filter) : ObservableObject
{
    /// <summary>Gets the trip.</summary>
    public Trip Trip => trip;

    /// <summary>Gets when the trip started.</summary>
    public string Title => trip.Start.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);

    /// <summary>Gets the distance, time, average speed and fuel of the trip.</summary>
    public string Summary => string.Create(CultureInfo.CurrentCulture,
        $"{trip.DistanceKm:0.00} km in {trip.DrivingTime:hh\\:mm\\:ss}, {trip.AverageSpeedKmh:0.0} km/h average, {trip.FuelUsedL:0.00} L");

    /// <summary>Gets the trip's tag.</summary>
    public TripTag Tag => trip.Tag;

    /// <summary>Gets the events of the types the filter shows.</summary>
    public IReadOnlyList<string> Events => [.. trip.Events.Where(e => filter.EventTypes.Count == 0 || filter.EventTypes.Contains(e.Type))
        .Select(e => $"{e.Time.ToLocalTime():T} {e.Type}: {e.Description}")];

    /// <summary>Raises <see cref="ObservableObject.PropertyChanging"/> for a property.</summary>
    public void TestOnPropertyChanging(string propertyName) => OnPropertyChanging(propertyName);

    /// <summary>Raises <see cref="ObservableObject.PropertyChanged"/> for a property.</summary>
    public void TestOnPropertyChanged(string propertyName) => OnPropertyChanged(propertyName);
}

/// <summary>
/// Finds the properties of a view model that its views show.
/// </summary>
public static class ViewModelService
{
    /// <summary>Gets the names of the public properties declared by a view model type.</summary>
    public static IEnumerable<string> GetPropertiesBoundToUi(Type type) =>
        type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly).Select(p => p.Name);
}

/// <summary>
/// The recorded trips, filtered; the selected trip shows on a map and can be tagged.
/// </summary>
public sealed class TripCollectionViewModel : ObservableObject
{
    readonly ITripManager tripManager;
    readonly IServiceProvider services;
    TripModel? selectedTrip;

    /// <summary>
    /// Initializes a new instance of the <see cref="TripCollectionViewModel"/> class.
    /// </summary>
    public TripCollectionViewModel(ITripManager tripManager, IServiceProvider services)
    {
        this.tripManager = tripManager;
        this.services = services;
        tripManager.TripsChanged += (_, _) => MainThread.BeginInvokeOnMainThread(Refresh);
        FilterCommand = new AsyncRelayCommand(async () =>
        {
            if (await Dialogs.DisplayTripFilterAsync(Filter))
            {
                Refresh();
            }
        });
        EventsCommand = new AsyncRelayCommand(async () =>
        {
            await Dialogs.DisplayTripEventSelectionAsync(Enum.GetValues<TripEventType>()[1..], Filter.EventTypes);
            Filter.EventTypes.Clear();
            Filter.EventTypes.UnionWith(services.GetRequiredService<TripEventSelectionViewModel>().SelectedEventTypes);
            Refresh();
        });
        TagCommand = new AsyncRelayCommand(async () =>
        {
            if (selectedTrip != null && await Dialogs.DisplayTripTagPickerAsync(selectedTrip.Tag) is { } tag)
            {
                selectedTrip.Trip.Tag = tag;
                tripManager.Save();
            }
        });
        Refresh();
    }

    /// <summary>Gets the filter of the list.</summary>
    public TripFilter Filter { get; } = new();

    /// <summary>Gets the trips that pass the filter, newest first.</summary>
    public ObservableCollection<TripModel> Trips { get; } = [];

    /// <summary>Gets or sets the trip shown on the map.</summary>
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

    /// <summary>Gets a value indicating whether a trip is selected.</summary>
    public bool HasSelectedTrip => selectedTrip != null;

    public ICommand FilterCommand { get; }

    public ICommand EventsCommand { get; }

    public ICommand TagCommand { get; }

    IDialogService Dialogs => services.GetRequiredService<IDialogService>();

    /// <summary>Reads the trips again.</summary>
    public void Refresh()
    {
        var selected = selectedTrip?.Trip.Id;
        Trips.Clear();
        foreach (var trip in tripManager.Trips.Where(Filter.Matches))
        {
            Trips.Add(new TripModel(trip, Filter));
        }

        SelectedTrip = Trips.FirstOrDefault(t => t.Trip.Id == selected);
    }
}

/// <summary>
/// The totals and averages over the recorded trips.
/// </summary>
public sealed class TripStatisticsViewModel(ITripManager tripManager) : ObservableObject
{
    /// <summary>Gets one line per total or average.</summary>
    public IReadOnlyList<string> Statistics { get; private set; } = [];

    /// <summary>Computes the statistics again.</summary>
    public void Refresh()
    {
        var trips = tripManager.Trips;
        double distance = trips.Sum(t => t.DistanceKm), fuel = trips.Sum(t => t.FuelUsedL);
        var time = TimeSpan.FromTicks(trips.Sum(t => t.DrivingTime.Ticks));
        Statistics = [.. new FormattableString[]
        {
            $"Trips: {trips.Count}",
            $"Total distance: {distance:0.00} km",
            $"Total driving time: {time:hh\\:mm\\:ss}",
            $"Average speed: {(time.TotalHours > 0 ? distance / time.TotalHours : 0):0.0} km/h",
            $"Maximum speed: {(trips.Count > 0 ? trips.Max(t => t.MaxSpeedKmh) : 0):0} km/h",
            $"Total fuel: {fuel:0.00} L",
            $"Average fuel economy: {(distance >= 0.1 ? fuel * 100 / distance : 0):0.0} L/100 km",
        }.Select(s => s.ToString(CultureInfo.CurrentCulture)),
        .. trips.GroupBy(t => t.Tag).OrderBy(g => g.Key).Select(g => string.Create(CultureInfo.CurrentCulture, $"{g.Key}: {g.Count()} trips, {g.Sum(t => t.DistanceKm):0.00} km"))];
        OnPropertyChanged(nameof(Statistics));
    }
}

/// <summary>
/// The live values of the trip being recorded, as the trip meter is configured.
/// </summary>
public sealed class TripMeterViewModel : ObservableObject
{
    readonly TripManager tripManager;
    readonly TripService tripService;

    /// <summary>
    /// Initializes a new instance of the <see cref="TripMeterViewModel"/> class.
    /// </summary>
    public TripMeterViewModel(TripManager tripManager, TripService tripService)
    {
        this.tripManager = tripManager;
        this.tripService = tripService;
        tripManager.TripsChanged += (_, _) => MainThread.BeginInvokeOnMainThread(Refresh);
    }

    /// <summary>Gets the state of the meter.</summary>
    public string Status { get; private set; } = string.Empty;

    /// <summary>Gets the values shown, "name: value" each.</summary>
    public IReadOnlyList<string> Values { get; private set; } = [];

    /// <summary>Reads the trip being recorded.</summary>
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

/// <summary>
/// Configures the trip meter: which of a trip's values it shows.
/// </summary>
public sealed class TripMeterModel
{
    readonly TripService tripService;

    /// <summary>
    /// Initializes a new instance of the <see cref="TripMeterModel"/> class.
    /// </summary>
    public TripMeterModel(TripService tripService, TripMeter tripMeter)
    {
        this.tripService = tripService;
        var shown = tripService.ShownMeterItems;
        ConfigurationCriteria = [.. tripMeter.Values.Select(v => new MeterCriterion(v.Name, v.Value, shown.Contains(v.Name), Save))];
    }

    /// <summary>Gets each value of the meter and whether it shows.</summary>
    public IReadOnlyList<MeterCriterion> ConfigurationCriteria { get; }

    void Save() => tripService.ShownMeterItems = [.. ConfigurationCriteria.Where(c => c.IsShown).Select(c => c.Name)];
}

/// <summary>A value of the trip meter and whether it shows.</summary>
public sealed class MeterCriterion(string name, string value, bool isShown, Action changed) : ObservableObject
{
    public string Name => name;

    public string Value => value;

    public bool IsShown
    {
        get => isShown;
        set
        {
            if (SetProperty(ref isShown, value))
            {
                changed();
            }
        }
    }
}

/// <summary>The caption of the trip meter settings.</summary>
public static class CaptionModel
{
    /// <summary>Makes the caption: the trip and how many of its values show.</summary>
    public static string Create(TripMeter tripMeter, IReadOnlyList<MeterCriterion> criteria) =>
        $"Trip of {tripMeter.Trip.Start.ToLocalTime():g}: {criteria.Count(c => c.IsShown)} of {criteria.Count} values shown";
}

/// <summary>
/// The trip filter: the earliest start and the tag of the trips shown.
/// </summary>
public sealed class TripFilterViewModel : ObservableObject, ICloseableAsync
{
    TripFilter? filter;

    /// <summary>Gets the tag choices: "All", then each tag.</summary>
    public IReadOnlyList<string> TagNames { get; } = ["All", .. Enum.GetNames<TripTag>()];

    /// <summary>Gets or sets the index of the chosen tag in <see cref="TagNames"/>.</summary>
    public int TagIndex { get; set; }

    /// <summary>Gets or sets the earliest start.</summary>
    public DateTime From { get; set; }

    /// <summary>Gets a value indicating whether the user applied the filter.</summary>
    public bool Applied { get; private set; }

    /// <summary>Gets the command that applies the filter.</summary>
    public ICommand ApplyCommand => new RelayCommand(() =>
    {
        filter!.From = From == DateTime.MinValue ? null : From;
        filter.Tag = TagIndex <= 0 ? null : Enum.GetValues<TripTag>()[TagIndex - 1];
        Applied = true;
    });

    /// <summary>Shows a filter.</summary>
    public Task InitializeAsync(TripFilter tripFilter)
    {
        filter = tripFilter;
        From = tripFilter.From ?? DateTime.MinValue;
        TagIndex = tripFilter.Tag is { } tag ? (int)tag + 1 : 0;
        Applied = false;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task Close() => Task.CompletedTask;
}

/// <summary>
/// Chooses the event types whose pins show.
/// </summary>
public sealed class TripEventSelectionViewModel : ObservableObject, ICloseableAsync
{
    /// <summary>Gets the event types offered, marked when chosen.</summary>
    public ObservableCollection<string> Options { get; } = [];

    /// <summary>Gets the chosen event types.</summary>
    public HashSet<TripEventType> SelectedEventTypes { get; } = [];

    /// <summary>Gets the command that chooses or unchooses an event type.</summary>
    public ICommand ToggleCommand => new RelayCommand<string>(option =>
    {
        var type = Enum.Parse<TripEventType>(option![4..]);
        if (!SelectedEventTypes.Remove(type))
        {
            SelectedEventTypes.Add(type);
        }

        Show(Options.Select(o => Enum.Parse<TripEventType>(o[4..])).ToArray());
    });

    /// <summary>Offers event types.</summary>
    public Task InitializeAsync(TripEventType[] allEventTypes)
    {
        Show(allEventTypes);
        return Task.CompletedTask;
    }

    /// <summary>Marks the chosen event types.</summary>
    public Task UpdateEventFilters(TripEventType[] eventTypes)
    {
        SelectedEventTypes.Clear();
        SelectedEventTypes.UnionWith(eventTypes);
        Show(Options.Select(o => Enum.Parse<TripEventType>(o[4..])).ToArray());
        return Task.CompletedTask;
    }

    /// <summary>Lets go of the offered types once the selector has closed.</summary>
    public Task CleanupAsync()
    {
        Options.Clear();
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task Close() => Task.CompletedTask;

    void Show(TripEventType[] types)
    {
        Options.Clear();
        foreach (var type in types)
        {
            Options.Add((SelectedEventTypes.Contains(type) ? "[x] " : "[ ] ") + type);
        }
    }
}

/// <summary>The tags offered by the tag picker, as one group.</summary>
public sealed class TripTagOptionGroup(string key, IEnumerable<TripTagOption> options) : List<TripTagOption>(options)
{
    public string Key => key;
}

/// <summary>A tag the picker offers, and whether it is the trip's.</summary>
public sealed record TripTagOption(TripTag Tag, bool IsSelected)
{
    /// <inheritdoc />
    public override string ToString() => Tag.ToString();
}

/// <summary>
/// Picks a trip's tag: Work, Errands, Vacation, Rideshare or Personal.
/// </summary>
public sealed class TripTagSelectorViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    TripTag? selectedTag;

    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>Gets or sets the page the picker shows on.</summary>
    public Page? StartPage { get; set; }

    /// <summary>Gets the tag options, the current one last.</summary>
    public ObservableCollection<TripTagOptionGroup> TripTagOptions { get; } = [];

    /// <summary>Gets or sets the trip's tag; setting it offers the options again.</summary>
    public TripTag? SelectedTag
    {
        get => selectedTag;
        set
        {
            selectedTag = value;
            TripTagOptions.Clear();
            TripTagOptions.Add(new TripTagOptionGroup("Tag", Enum.GetValues<TripTag>()[1..].Select(t => new TripTagOption(t, t == value))));
        }
    }

    /// <summary>Chooses a tag and closes the picker.</summary>
    public void Select(TripTagOption option)
    {
        SelectedTag = option.Tag;
        Closed?.Invoke(this, new ClosedEventArgs(true));
    }
}
