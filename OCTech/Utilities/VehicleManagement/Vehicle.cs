using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using OCTech.Utilities.VehicleReporting;

namespace OCTech.Utilities.VehicleManagement;

/// <summary>
/// A vehicle of the garage: its name, identity and what the car reported.
/// </summary>
public class Vehicle : ObservableObject
{
    string name = string.Empty;

    /// <summary>Gets the vehicle's identifier.</summary>
    public string Id { get; init; } = Guid.NewGuid().ToString("N");

    /// <summary>Gets or sets the vehicle's name.</summary>
    public string Name
    {
        get => name;
        set
        {
            if (SetProperty(ref name, value))
            {
                OnPropertyChanged(nameof(VehicleNickname));
            }
        }
    }

    /// <summary>Gets the vehicle's nickname, as the garage shows it.</summary>
    [JsonIgnore]
    public string VehicleNickname => Name;

    /// <summary>Gets the vehicle's identity: VIN, year, make and model.</summary>
    public VehicleSpecificConfiguration VehicleSpecificConfiguration { get; init; } = new();

    /// <summary>Gets the report of what the vehicle supports.</summary>
    public VehicleReport VehicleReport { get; init; } = new();

    /// <inheritdoc />
    public override string ToString() => Name;
}

/// <summary>
/// The identity of a vehicle, entered by the user or read from the car.
/// </summary>
public class VehicleSpecificConfiguration : ObservableObject
{
    int? carYear;
    string? carMake, carModel;

    /// <summary>Gets or sets the vehicle identification number.</summary>
    public string? Vin { get; set; }

    /// <summary>Gets or sets the model year.</summary>
    public int? CarYear { get => carYear; set => SetProperty(ref carYear, value); }

    /// <summary>Gets or sets the maker.</summary>
    public string? CarMake { get => carMake; set => SetProperty(ref carMake, value); }

    /// <summary>Gets or sets the model.</summary>
    public string? CarModel { get => carModel; set => SetProperty(ref carModel, value); }
}

/// <summary>
/// Keeps the garage's vehicles and the active one.
/// </summary>
public interface IVehicleManagementService
{
    /// <summary>Gets the active vehicle, or null.</summary>
    Vehicle? ActiveVehicle { get; }

    /// <summary>Gets the garage's vehicles.</summary>
    IReadOnlyList<Vehicle> Vehicles { get; }

    /// <summary>Raised when the enhanced diagnostics of the active vehicle are loaded.</summary>
    event EventHandler? NewEnhancedDiagnosticLoaded;

    /// <summary>Raised when a vehicle is added, changed, selected or deleted.</summary>
    event EventHandler? VehiclesChanged;

    /// <summary>Adds a vehicle; the first one becomes the active vehicle.</summary>
    void AddVehicle(Vehicle vehicle);

    /// <summary>Stores the changes made to a vehicle.</summary>
    void SaveVehicle(Vehicle vehicle);

    /// <summary>Makes a vehicle the active one.</summary>
    void SelectVehicle(Vehicle vehicle);

    /// <summary>Deletes a vehicle.</summary>
    void DeleteVehicle(Vehicle vehicle);
}
