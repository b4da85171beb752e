using Newtonsoft.Json;

namespace OCTech.Utilities.TripManagement;

/// <summary>Which trips the trip list shows.</summary>
public class TripFilter
{
    public DateTime? From { get; set; }

    public TripTag? Tag { get; set; }

    public HashSet<TripEventType> EventTypes { get; } = [];

    public bool Matches(Trip trip) => (From == null || trip.Start >= From) && (Tag == null || trip.Tag == Tag);
}

/// <summary>A tag the user gives a trip.</summary>
public enum TripTag
{
    Unknown,
    Work,
    Errands,
    Vacation,
    Rideshare,
    Personal,
}

/// <summary>The number of a trip tag, as the tag picker's route carries it.</summary>
public static class TripTagExtensions
{
    extension(TripTag tag)
    {
        public int Id => (int)tag;
    }
}

/// <summary>The kinds of events recorded on a trip.</summary>
public enum TripEventType
{
    None,
    OBDConnectionChanged,
    HighGForce,
    SpeedAlert,
    Custom,
}

/// <summary>An event on a trip: when, what and where.</summary>
public sealed record TripEvent(DateTime Time, TripEventType Type, string Description, double Latitude, double Longitude);

/// <summary>A point of a trip's path.</summary>
public sealed record TripPoint(double Latitude, double Longitude);

/// <summary>A log of positions over a trip.</summary>
public abstract class BaseTripLog
{
    /// <summary>Where in the log a position is taken.</summary>
    public enum OffsetReference { BeginningOfTrip, EndOfTrip }

    public List<TripPoint> Path { get; init; } = [];
}

/// <summary>A recorded trip: its time, distance, speeds, fuel, path, events and tag.</summary>
public sealed class Trip : BaseTripLog
{
    public Guid Id { get; init; } = Guid.NewGuid();

    public DateTime Start { get; init; }

    public DateTime End { get; set; }

    public TimeSpan DrivingTime { get; set; }

    public double DistanceKm { get; set; }

    public double MaxSpeedKmh { get; set; }

    public double FuelUsedL { get; set; }

    public TripTag Tag { get; set; }

    public List<TripEvent> Events { get; init; } = [];

    [JsonIgnore]
    public double AverageSpeedKmh => DrivingTime.TotalHours > 0 ? DistanceKm / DrivingTime.TotalHours : 0;

    [JsonIgnore]
    public double FuelEconomyLPer100Km => DistanceKm >= 0.1 ? FuelUsedL * 100 / DistanceKm : 0;
}

/// <summary>What the trip being recorded holds, for the alerts.</summary>
public sealed class TripStatistics(Trip connectionStatsRecord)
{
    public Trip ConnectionStatsRecord { get; } = connectionStatsRecord;

    public Settings.SpeechPreferences? PreferencesRecord { get; init; }
}

/// <summary>Records trips from the live values and the position, and keeps them.</summary>
public interface ITripManager
{
    TripStatistics? TripStatistics { get; }

    IReadOnlyList<Trip> Trips { get; }

    event EventHandler? TripsChanged;

    void Save();
}

/// <summary>How long after a disconnect a new connection continues the same trip.</summary>
public enum TripContinuationTime
{
    Never,
    OneMinute,
    FiveMinutes,
    FifteenMinutes,
}
