/*
 * Keeps the vehicle list and the active vehicle id in vehicles.json under the app data directory,
 * writing the whole file and raising VehiclesChanged after every change. On each successful scan
 * tool connection it finds or creates the matching vehicle, refreshes its VIN, make, year and
 * supported PIDs, and makes it active.
 */
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using OCTech.OBD2;
using OCTech.OBD2.Primitives;

namespace OCTech.Utilities.VehicleManagement;

public sealed class VehicleManagementService : IVehicleManagementService
{
    readonly string path = Path.Combine(FileSystem.AppDataDirectory, "vehicles.json");
    readonly Garage garage;

    public VehicleManagementService(ScanTool scanTool)
    {
        garage = File.Exists(path) ? JsonConvert.DeserializeObject<Garage>(File.ReadAllText(path)) ?? new() : new();
        scanTool.ConnectResultObtained += (_, e) =>
        {
            if (e.Success)
            {
                OnConnected(scanTool);
            }
        };
    }

    public Vehicle? ActiveVehicle => garage.Vehicles.FirstOrDefault(v => v.Id == garage.ActiveVehicleId);

    public IReadOnlyList<Vehicle> Vehicles => garage.Vehicles;

    public event EventHandler? NewEnhancedDiagnosticLoaded;

    public event EventHandler? VehiclesChanged;

    public void AddVehicle(Vehicle vehicle)
    {
        garage.Vehicles.Add(vehicle);
        // The first vehicle added becomes active; later additions leave the choice alone.
        garage.ActiveVehicleId ??= vehicle.Id;
        Save();
    }

    public void SaveVehicle(Vehicle vehicle) => Save();

    public void SelectVehicle(Vehicle vehicle)
    {
        garage.ActiveVehicleId = vehicle.Id;
        Save();
    }

    public void DeleteVehicle(Vehicle vehicle)
    {
        garage.Vehicles.Remove(vehicle);
        if (garage.ActiveVehicleId == vehicle.Id)
        {
            // Falls back to the first remaining vehicle, or null when the list is empty.
            garage.ActiveVehicleId = garage.Vehicles.FirstOrDefault()?.Id;
        }

        Save();
    }

    void OnConnected(ScanTool scanTool)
    {
        var vin = scanTool.VehicleVIN;
        // Matches by VIN first; failing that, reuses the active vehicle only when it has no VIN
        // yet, so a vehicle with a different stored VIN is not overwritten.
        var vehicle = garage.Vehicles.FirstOrDefault(v => vin != null && v.VehicleSpecificConfiguration.Vin == vin)
            ?? (ActiveVehicle is { VehicleSpecificConfiguration.Vin: null or "" } active ? active : null);
        if (vehicle == null)
        {
            vehicle = new Vehicle { Name = scanTool.VehicleMake };
            garage.Vehicles.Add(vehicle);
        }

        var configuration = vehicle.VehicleSpecificConfiguration;
        configuration.Vin = vin;
        configuration.CarMake = scanTool.VehicleMake;
        // Fills the year only when none is set, keeping any year already stored.
        configuration.CarYear ??= Vin.GetModelYear(vin);
        // Supported PIDs are replaced, not merged, keyed by ECU.
        vehicle.VehicleReport.SupportedPids.Clear();
        foreach (var (ecu, pids) in scanTool.SupportedPidNumbersByEcu)
        {
            vehicle.VehicleReport.SupportedPids[ecu] = [.. pids];
        }

        garage.ActiveVehicleId = vehicle.Id;
        Save();
    }

    void Save()
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(garage, Formatting.Indented));
        VehiclesChanged?.Invoke(this, EventArgs.Empty);
    }

    sealed class Garage
    {
        public string? ActiveVehicleId { get; set; }

        public List<Vehicle> Vehicles { get; init; } = [];
    }
}
