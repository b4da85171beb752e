namespace OCTech.Utilities.TripManagement;

/// <summary>
/// Which trips the trip list shows.
/// </summary>
public class TripFilter
{
}

/// <summary>
/// A tag the user gives a trip.
/// </summary>
public sealed record TripTag(int Id, string Name);

/// <summary>
/// The kinds of events recorded on a trip.
/// </summary>
public enum TripEventType
{
    HardAcceleration,
    HardBraking,
    Speeding,
    TroubleCode,
}

/// <summary>
/// How long after a disconnect a new connection continues the same trip.
/// </summary>
public enum TripContinuationTime
{
    Never,
    OneMinute,
    FiveMinutes,
    FifteenMinutes,
}
