namespace OCTech.OBD2.Parameters.PIDs;

/// <summary>
/// A mode 0, id 0 placeholder named "--" that needs no data and always evaluates to NaN.
/// </summary>
public sealed class PID_NONE() : PID(0, 0, "--", Units.Unit.None, 0, _ => double.NaN);
