/*
 * Records driving trips from OBD readings. The monitor feeds speed and fuel-rate or air-flow
 * values, kept as the latest readings, and each completed PID frame advances the current trip: it
 * opens one if none is open, adds time, distance and fuel since the last frame, tracks location
 * and speed alerts, and ends the trip after standing still longer than the continuation time. A
 * disconnect also ends it, and every end saves all trips to trips.json. One lock guards the trip
 * list and readings.
 */
using Newtonsoft.Json;
using OCTech.OBD2;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Locations;
using OCTech.Utilities.Services;
using OCTech.Utilities.Settings;

namespace OCTech.Utilities.TripManagement;

public sealed class TripManager : ITripManager, IReadPIDs
{
    const double AirFuelRatio = 14.7, PetrolGramsPerLiter = 745;
    static readonly PID Speed = StandardPIDs.Get(0x0D)!, FuelRate = StandardPIDs.Get(0x5E)!, AirFlow = StandardPIDs.Get(0x10)!;
    readonly ScanTool scanTool;
    readonly GeoLocationServiceBase geoLocationService;
    readonly Preferences preferences;
    readonly string path;
    readonly List<Trip> trips;
    readonly Lock gate = new();
    Trip? current;
    DateTime lastReading, stoppedSince, notified;
    double speedKmh, fuelRateLh;
    bool speeding, waitForMovement;

    public TripManager(ScanTool scanTool, IPIDMonitor monitor, GeoLocationServiceBase geoLocationService, IDirectoryService directoryService, Preferences preferences)
    {
        this.scanTool = scanTool;
        this.geoLocationService = geoLocationService;
        this.preferences = preferences;
        path = Path.Combine(directoryService.DatabaseDirectory, "trips.json");
        // A missing file or a JSON null starts with an empty list.
        trips = File.Exists(path) ? JsonConvert.DeserializeObject<List<Trip>>(File.ReadAllText(path)) ?? [] : [];
        monitor.Register(this);
        monitor.NewPIDResponseArrived += (_, e) => OnValue(e.PIDData.PID, e.PIDData.ValueUnit.ConvertTo(e.PIDData.Value, e.PIDData.PID.BaseUnit));
        monitor.PIDFrameCompleted += (_, _) => OnFrame(DateTime.UtcNow);
        scanTool.OnConnectionStateChanged += (_, _) =>
        {
            if (!scanTool.IsConnected)
            {
                EndTrip(DateTime.UtcNow, "Disconnected");
            }
        };
    }

    public event EventHandler? RequiredPIDsChanged;

    public event EventHandler? TripsChanged;

    public IEnumerable<PID> RequiredPIDs => [Speed, FuelRate, AirFlow];

    public TimeSpan ContinuationTime => TimeSpan.FromMinutes(preferences.General.TripContinuationTime.Value switch
    {
        TripContinuationTime.OneMinute => 1,
        TripContinuationTime.FiveMinutes => 5,
        TripContinuationTime.FifteenMinutes => 15,
        _ => 0,
    });

    public double SpeedAlertKmh
    {
        get => preferences.Get("TripSpeedAlertKmh", 120.0);
        set => preferences.Set("TripSpeedAlertKmh", value);
    }

    public Trip? CurrentTrip => current;

    public TripStatistics? TripStatistics => current is { } trip ? new TripStatistics(trip) { PreferencesRecord = preferences.Speech } : null;

    public IReadOnlyList<Trip> Trips
    {
        get
        {
            lock (gate)
            {
                return [.. trips.OrderByDescending(t => t.Start)];
            }
        }
    }

    public void Save()
    {
        lock (gate)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(trips));
        }

        TripsChanged?.Invoke(this, EventArgs.Empty);
    }

    void OnValue(PID pid, double value)
    {
        lock (gate)
        {
            if (pid.Id == Speed.Id)
            {
                speedKmh = value;
            }
            else if (pid.Id == FuelRate.Id || pid.Id == AirFlow.Id && !scanTool.SupportedPidNumbers.Contains((byte)FuelRate.Id))
            {
                // Air flow is used only when the fuel-rate PID is unsupported; it is read as grams
                // per second, so 10 g/s gives 10 × 3600 / (14.7 × 745) ≈ 3.29 L/h.
                fuelRateLh = pid.Id == FuelRate.Id ? value : value * 3600 / (AirFuelRatio * PetrolGramsPerLiter);
            }
        }
    }

    void OnFrame(DateTime now)
    {
        lock (gate)
        {
            if (current == null)
            {
                // After a trip ended by stopping while still connected, a new one opens only once
                // the vehicle moves.
                if (waitForMovement && speedKmh <= 0)
                {
                    return;
                }

                waitForMovement = false;
                trips.Add(current = new Trip { Start = now, End = now });
                lastReading = stoppedSince = now;
                AddEvent(now, TripEventType.OBDConnectionChanged, "Trip started");
            }

            // Each frame adds the time since the previous frame; e.g. 2 s at 90 km/h adds 90 × 2 /
            // 3600 = 0.05 km, and fuel is summed the same way from the latest rate.
            var elapsed = now - lastReading;
            lastReading = current.End = now;
            current.DrivingTime += elapsed;
            current.DistanceKm += speedKmh * elapsed.TotalHours;
            current.FuelUsedL += fuelRateLh * elapsed.TotalHours;
            current.MaxSpeedKmh = Math.Max(current.MaxSpeedKmh, speedKmh);
            // A path point is added only when the location moved more than 5 DistanceTo units from
            // the last point, so the path does not grow while parked.
            if (geoLocationService.CurrentLocation is { } location
                && (current.Path.LastOrDefault() is not { } last || new Location(last.Latitude, last.Longitude).DistanceTo(location) > 5))
            {
                current.Path.Add(new TripPoint(location.Latitude, location.Longitude));
            }

            // Flips speeding when the over-limit state changes and logs an event only on the
            // upward crossing; with a 120 limit, 125 flips it to true and logs, and a later 110
            // flips it back without logging.
            if (speedKmh > SpeedAlertKmh != speeding && (speeding = !speeding))
            {
                AddEvent(now, TripEventType.SpeedAlert, $"Speed over {SpeedAlertKmh:0} km/h");
            }

            // Keeps the last moving time; with five minutes continuation, the trip ends on the
            // first frame more than five minutes after speed was last above zero.
            stoppedSince = speedKmh > 0 ? now : stoppedSince;
        }

        if (now - stoppedSince > ContinuationTime)
        {
            EndTrip(now, "Stopped");
        }
        else if (now - notified >= TimeSpan.FromSeconds(1))
        {
            // Throttles progress notifications to one per second; notified starts at its default,
            // so the first frame notifies.
            notified = now;
            TripsChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    void AddEvent(DateTime now, TripEventType type, string description)
    {
        var location = geoLocationService.CurrentLocation;
        current!.Events.Add(new TripEvent(now, type, description, location?.Latitude ?? 0, location?.Longitude ?? 0));
    }

    void EndTrip(DateTime now, string reason)
    {
        lock (gate)
        {
            if (current == null)
            {
                return;
            }

            AddEvent(now, TripEventType.OBDConnectionChanged, $"Trip ended: {reason}");
            current = null;
            // True while connected, so the next trip waits for movement; after a disconnect the
            // next frame starts a trip at once.
            waitForMovement = scanTool.IsConnected;
        }

        Save();
    }
}
