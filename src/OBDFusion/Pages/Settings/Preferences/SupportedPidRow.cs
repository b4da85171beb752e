using OCTech.Mvvm.Core.Primitives;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// Represents a row of supported OBD PIDs.
/// </summary>
public sealed class SupportedPidRow : IGroupableItem
{
    private readonly string name;
    private readonly string pidName;

    internal SupportedPidRow(string name, string pidName)
    {
        this.name = name;
        this.pidName = pidName;
    }

    /// <summary>
    /// Gets the PID (Parameter ID) of the OBD.
    /// </summary>
    public string GroupName => name;

    /// <summary>
    /// Gets the name of the PID.
    /// </summary>
    public string PidName => pidName;
}
