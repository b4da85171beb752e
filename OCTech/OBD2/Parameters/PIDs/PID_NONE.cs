namespace OCTech.OBD2.Parameters.PIDs;

/// <summary>A placeholder parameter for a display slot with nothing assigned; it is never requested.</summary>
public sealed class PID_NONE() : PID(0, 0, "--", Units.Unit.None, 0, _ => double.NaN);
