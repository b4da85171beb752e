namespace OCTech.Utilities.VehicleManagement;

/// <summary>
/// Keeps the active vehicle.
/// </summary>
public sealed class VehicleManagementService : IVehicleManagementService
{
    /// <inheritdoc />
    public Vehicle? ActiveVehicle { get; set; }

    /// <inheritdoc />
    public event EventHandler? NewEnhancedDiagnosticLoaded;
}
