/*
 * Data types for recorded trips: the Trip itself with its path, events and totals, a filter over
 * trips, tags, event kinds and continuation-time options. Trip is stored as JSON, while its
 * derived averages are marked JsonIgnore and recomputed from the totals.
 */
using Newtonsoft.Json;

namespace OCTech.Utilities.TripManagement;

public class TripFilter
{
    public DateTime? From { get; set; }

    public TripTag? Tag { get; set; }

    public HashSet<TripEventType> EventTypes { get; } = [];

    /// <summary>
    /// Each unset criterion passes; a non-empty event-type set requires at least one matching
    /// event.
    /// </summary>
    public bool Matches(Trip trip) => (From == null || trip.Start >= From) && (Tag == null || trip.Tag == Tag) && (EventTypes.Count == 0 || trip.Events.Any(e => EventTypes.Contains(e.Type)));
}

public enum TripTag
{
    Unknown,
    Work,
    Errands,
    Vacation,
    Rideshare,
    Personal,
}

public static class TripTagExtensions
{
    extension(TripTag tag)
    {
        public int Id => (int)tag;
    }
}

public enum TripEventType
{
    None,
    OBDConnectionChanged,
    HighGForce,
    SpeedAlert,
    Custom,
}

public sealed record TripEvent(DateTime Time, TripEventType Type, string Description, double Latitude, double Longitude);

public sealed record TripPoint(double Latitude, double Longitude);

public abstract class BaseTripLog
{
    public enum OffsetReference { BeginningOfTrip, EndOfTrip }

    public List<TripPoint> Path { get; init; } = [];
}

public sealed class Trip : BaseTripLog
{
    /// <summary>
    /// A new Guid is made per construction, and deserialization replaces it with the stored one.
    /// </summary>
    public Guid Id { get; init; } = Guid.NewGuid();

    public DateTime Start { get; init; }

    public DateTime End { get; set; }

    public TimeSpan DrivingTime { get; set; }

    public double DistanceKm { get; set; }

    public double MaxSpeedKmh { get; set; }

    public double FuelUsedL { get; set; }

    public TripTag Tag { get; set; }

    public List<TripEvent> Events { get; init; } = [];

    /// <summary>
    /// E.g. 45 km over 0.75 h gives 60 km/h; zero driving time gives 0.
    /// </summary>
    [JsonIgnore]
    public double AverageSpeedKmh => DrivingTime.TotalHours > 0 ? DistanceKm / DrivingTime.TotalHours : 0;

    /// <summary>
    /// Below 0.1 km the figure is 0, keeping tiny distances from giving huge values; e.g. 3 L over
    /// 40 km gives 7.5 L/100 km.
    /// </summary>
    [JsonIgnore]
    public double FuelEconomyLPer100Km => DistanceKm >= 0.1 ? FuelUsedL * 100 / DistanceKm : 0;
}

public sealed class TripStatistics(Trip connectionStatsRecord)
{
    public Trip ConnectionStatsRecord { get; } = connectionStatsRecord;

    public Settings.SpeechPreferences? PreferencesRecord { get; init; }
}

public interface ITripManager
{
    TripStatistics? TripStatistics { get; }

    IReadOnlyList<Trip> Trips { get; }

    event EventHandler? TripsChanged;

    void Save();
}

public enum TripContinuationTime
{
    Never,
    OneMinute,
    FiveMinutes,
    FifteenMinutes,
}
