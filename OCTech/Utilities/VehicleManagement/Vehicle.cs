using OCTech.Utilities.VehicleReporting;

namespace OCTech.Utilities.VehicleManagement;

/// <summary>
/// A vehicle of the garage: its name, identity and what the car reported.
/// </summary>
public class Vehicle
{
    /// <summary>Gets or sets the vehicle's name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Gets the report of what the vehicle supports.</summary>
    public VehicleReport VehicleReport { get; init; } = new();
}

/// <summary>
/// Keeps the garage's vehicles and the active one.
/// </summary>
public interface IVehicleManagementService
{
    /// <summary>Gets the active vehicle, or null.</summary>
    Vehicle? ActiveVehicle { get; }

    /// <summary>Raised when the enhanced diagnostics of the active vehicle are loaded.</summary>
    event EventHandler? NewEnhancedDiagnosticLoaded;
}
