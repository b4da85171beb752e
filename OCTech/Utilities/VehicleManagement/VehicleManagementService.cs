namespace OCTech.Utilities.VehicleManagement;

/// <summary>
/// Keeps the active vehicle.
/// </summary>
public sealed class VehicleManagementService : IVehicleManagementService
{
    public Vehicle? ActiveVehicle { get; set; }

    public event EventHandler? NewEnhancedDiagnosticLoaded;
}
