/*
 * Observable vehicle models serialized with JSON: a vehicle with its name, per-vehicle
 * configuration and report, plus the service contract for managing the vehicle list and the active
 * one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using OCTech.Utilities.VehicleReporting;

namespace OCTech.Utilities.VehicleManagement;

public class Vehicle : ObservableObject
{
    string name = string.Empty;

    /// <summary>
    /// Set once per new vehicle as a 32-digit hex Guid; loading from JSON replaces it.
    /// </summary>
    public string Id { get; init; } = Guid.NewGuid().ToString("N");

    public string Name
    {
        get => name;
        set
        {
            // VehicleNickname mirrors Name, so it is raised only when Name actually changes.
            if (SetProperty(ref name, value))
            {
                OnPropertyChanged(nameof(VehicleNickname));
            }
        }
    }

    [JsonIgnore]
    public string VehicleNickname => Name;

    public VehicleSpecificConfiguration VehicleSpecificConfiguration { get; init; } = new();

    public VehicleReport VehicleReport { get; init; } = new();

    public override string ToString() => Name;
}

public class VehicleSpecificConfiguration : ObservableObject
{
    int? carYear;
    string? carMake, carModel;

    /// <summary>
    /// Unlike the other fields, Vin raises no change notification.
    /// </summary>
    public string? Vin { get; set; }

    public int? CarYear { get => carYear; set => SetProperty(ref carYear, value); }

    public string? CarMake { get => carMake; set => SetProperty(ref carMake, value); }

    public string? CarModel { get => carModel; set => SetProperty(ref carModel, value); }
}

public interface IVehicleManagementService
{
    Vehicle? ActiveVehicle { get; }

    IReadOnlyList<Vehicle> Vehicles { get; }

    event EventHandler? NewEnhancedDiagnosticLoaded;

    event EventHandler? VehiclesChanged;

    void AddVehicle(Vehicle vehicle);

    void SaveVehicle(Vehicle vehicle);

    void SelectVehicle(Vehicle vehicle);

    void DeleteVehicle(Vehicle vehicle);
}
