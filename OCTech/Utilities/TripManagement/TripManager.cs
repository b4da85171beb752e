using Newtonsoft.Json;
using OCTech.OBD2;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Units;
using OCTech.Utilities.Services;
using OCTech.Utilities.Settings;

namespace OCTech.Utilities.TripManagement;

/// <summary>
/// Records a trip while the vehicle is connected: the distance from the speed, the fuel from the fuel rate (or the air flow), the driving time,
/// the path from the GPS and events. A trip ends at disconnect, or once the vehicle has stood still for the trip continuation time.
/// </summary>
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
    DateTime lastReading, stoppedSince;
    double speedKmh, fuelRateLh;
    bool speeding, waitForMovement;

    /// <summary>Initializes the manager with the stored trips; it records while the scan tool is connected.</summary>
    public TripManager(ScanTool scanTool, IPIDMonitor monitor, GeoLocationServiceBase geoLocationService, IDirectoryService directoryService, Preferences preferences)
    {
        this.scanTool = scanTool;
        this.geoLocationService = geoLocationService;
        this.preferences = preferences;
        path = Path.Combine(directoryService.DatabaseDirectory, "trips.json");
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

    /// <inheritdoc />
    public event EventHandler? RequiredPIDsChanged;

    /// <inheritdoc />
    public event EventHandler? TripsChanged;

    /// <inheritdoc />
    public IEnumerable<PID> RequiredPIDs => [Speed, FuelRate, AirFlow];

    /// <summary>Gets or sets how long the vehicle may stand still before its trip ends (the trip continuation time); five minutes unless set.</summary>
    public TimeSpan ContinuationTime
    {
        get => TimeSpan.FromSeconds(preferences.Get("TripContinuationSeconds", 300));
        set => preferences.Set("TripContinuationSeconds", (int)value.TotalSeconds);
    }

    /// <summary>Gets or sets the speed above which a speed alert is recorded, in km/h.</summary>
    public double SpeedAlertKmh
    {
        get => preferences.Get("TripSpeedAlertKmh", 120.0);
        set => preferences.Set("TripSpeedAlertKmh", value);
    }

    /// <summary>Gets the trip being recorded, or null.</summary>
    public Trip? CurrentTrip => current;

    /// <inheritdoc />
    public TripStatistics? TripStatistics => current is { } trip ? new TripStatistics(trip) : null;

    /// <inheritdoc />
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

    /// <inheritdoc />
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
            if (pid.FullPIDString == Speed.FullPIDString)
            {
                speedKmh = value;
            }
            else if (pid.FullPIDString == FuelRate.FullPIDString)
            {
                fuelRateLh = value;
            }
            else if (pid.FullPIDString == AirFlow.FullPIDString && !scanTool.SupportedPidNumbers.Contains((byte)FuelRate.Id))
            {
                fuelRateLh = value * 3600 / (AirFuelRatio * PetrolGramsPerLiter);
            }
        }
    }

    /// <summary>Adds the readings of a round to the trip, starting one if none runs.</summary>
    void OnFrame(DateTime now)
    {
        lock (gate)
        {
            if (current == null)
            {
                if (waitForMovement && speedKmh <= 0)
                {
                    return;
                }

                waitForMovement = false;
                current = new Trip { Start = now, End = now };
                trips.Add(current);
                lastReading = stoppedSince = now;
                AddEvent(now, TripEventType.OBDConnectionChanged, "Trip started");
            }

            var elapsed = now - lastReading;
            lastReading = current.End = now;
            current.DrivingTime += elapsed;
            current.DistanceKm += speedKmh * elapsed.TotalHours;
            current.FuelUsedL += fuelRateLh * elapsed.TotalHours;
            current.MaxSpeedKmh = Math.Max(current.MaxSpeedKmh, speedKmh);
            if (geoLocationService.CurrentLocation is { } location && current.Path.LastOrDefault() is var last
                && (last == null || new Locations.Location(last.Latitude, last.Longitude).DistanceTo(location) > 5))
            {
                current.Path.Add(new TripPoint(location.Latitude, location.Longitude));
            }

            if (speedKmh > SpeedAlertKmh != speeding && (speeding = !speeding))
            {
                AddEvent(now, TripEventType.SpeedAlert, $"Speed over {SpeedAlertKmh:0} km/h");
            }

            if (speedKmh > 0)
            {
                stoppedSince = now;
            }
        }

        if (now - stoppedSince >= ContinuationTime)
        {
            EndTrip(now, "Stopped");
            return;
        }

        TripsChanged?.Invoke(this, EventArgs.Empty);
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
            waitForMovement = scanTool.IsConnected;
        }

        Save();
    }
}
