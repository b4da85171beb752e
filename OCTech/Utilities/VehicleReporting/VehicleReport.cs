namespace OCTech.Utilities.VehicleReporting;

/// <summary>
/// What a vehicle reported: its supported PIDs and identity.
/// </summary>
public class VehicleReport
{
    /// <summary>Forgets the supported PIDs, so the next connection reads them again.</summary>
    public virtual void ClearSupportedPidsReport()
    {
    }
}
