/*
 * Builds display data for trips: the preferred list of meter items, a map start location from a
 * trip's path, and formatted meter values.
 */
using System.Globalization;
using OCTech.Utilities.Locations;
using OCTech.Utilities.Settings;

namespace OCTech.Utilities.TripManagement;

public sealed class TripService(ITripManager tripManager, Preferences preferences)
{
    public static readonly string[] MeterItems = ["Distance", "Driving time", "Average speed", "Maximum speed", "Fuel used", "Fuel economy"];

    public ITripManager TripManager => tripManager;

    public List<string> ShownMeterItems
    {
        get => preferences.Get<List<string>?>(nameof(ShownMeterItems)) ?? [.. MeterItems];
        set => preferences.Set(nameof(ShownMeterItems), value);
    }

    /// <summary>
    /// Takes the first or last path point depending on the offset; an empty or missing path gives
    /// null.
    /// </summary>
    public static Task<Location?> GetInitialLocation(BaseTripLog? log, BaseTripLog.OffsetReference offset) =>
        Task.FromResult(log?.Path is { Count: > 0 } path && (offset == BaseTripLog.OffsetReference.BeginningOfTrip ? path[0] : path[^1]) is var point
            ? new Location(point.Latitude, point.Longitude)
            : null);

    /// <summary>
    /// Lists every item in MeterItems regardless of ShownMeterItems, and any item not matched
    /// earlier falls to fuel economy.
    /// </summary>
    public Task<TripMeter> GetTripMeter(Trip trip) => Task.FromResult(new TripMeter(trip, MeterItems.Select(item => (item, item switch
    {
        "Distance" => F($"{trip.DistanceKm:0.00} km"),
        "Driving time" => trip.DrivingTime.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture),
        "Average speed" => F($"{trip.AverageSpeedKmh:0.0} km/h"),
        "Maximum speed" => F($"{trip.MaxSpeedKmh:0} km/h"),
        "Fuel used" => F($"{trip.FuelUsedL:0.00} L"),
        _ => F($"{trip.FuelEconomyLPer100Km:0.0} L/100 km"),
    })).ToList()));

    /// <summary>
    /// Formats with the current culture, so 12.5 km shows as "12,50 km" under a German culture.
    /// </summary>
    static string F(FormattableString text) => text.ToString(CultureInfo.CurrentCulture);
}

public sealed record TripMeter(Trip Trip, IReadOnlyList<(string Name, string Value)> Values);
