using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.Utilities.TripManagement;

namespace OCTech.Mvvm.ViewModels.Trips;

/// <summary>
/// The trip filter dialog: the filter it edits.
/// </summary>
public class TripFilterViewModel : ObservableObject
{
    /// <summary>Gets the filter the dialog edits.</summary>
    public TripFilter? Filter { get; private set; }

    /// <summary>Starts the dialog on a filter.</summary>
    public Task InitializeAsync(TripFilter tripFilter)
    {
        Filter = tripFilter;
        return Task.CompletedTask;
    }
}

/// <summary>
/// The trip event dialog: the kinds of events and those the trip list shows.
/// </summary>
public class TripEventSelectionViewModel : ObservableObject
{
    /// <summary>Gets the kinds of events.</summary>
    public IReadOnlyList<TripEventType> EventTypes { get; private set; } = [];

    /// <summary>Gets the kinds of events shown.</summary>
    public HashSet<TripEventType> SelectedEventTypes { get; } = [];

    /// <summary>Starts the dialog on the kinds of events.</summary>
    public Task InitializeAsync(TripEventType[] allEventTypes)
    {
        EventTypes = allEventTypes;
        return Task.CompletedTask;
    }

    /// <summary>Sets the kinds of events shown.</summary>
    public Task UpdateEventFilters(TripEventType[] eventTypes)
    {
        SelectedEventTypes.Clear();
        SelectedEventTypes.UnionWith(eventTypes);
        return Task.CompletedTask;
    }

    /// <summary>Forgets the dialog's state once it is closed.</summary>
    public Task CleanupAsync()
    {
        EventTypes = [];
        SelectedEventTypes.Clear();
        return Task.CompletedTask;
    }
}
