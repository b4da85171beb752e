namespace OCTech.Utilities.VehicleReporting;

/// <summary>
/// What a vehicle reported: its supported PIDs and identity.
/// </summary>
public class VehicleReport
{
    /// <summary>Gets the mode 01 PIDs each control unit supports, by control unit address.</summary>
    public Dictionary<string, List<byte>> SupportedPids { get; init; } = [];

    /// <summary>Forgets the supported PIDs, so the next connection reads them again.</summary>
    public virtual void ClearSupportedPidsReport() => SupportedPids.Clear();
}
