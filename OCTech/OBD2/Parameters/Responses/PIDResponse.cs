using System.Globalization;
using OCTech.OBD2.Units;

namespace OCTech.OBD2.Parameters.Responses;

/// <summary>One value read from the vehicle, already in the user's unit system.</summary>
/// <param name="PID">The parameter that was read.</param>
/// <param name="Ecu">The control unit that answered (e.g. "7E8").</param>
/// <param name="Data">The data bytes of the answer.</param>
/// <param name="Value">The value in <paramref name="ValueUnit"/>.</param>
/// <param name="ValueUnit">The unit of <paramref name="Value"/>.</param>
/// <param name="Timestamp">When the answer arrived (UTC).</param>
public sealed record PIDResponse(PID PID, string Ecu, IReadOnlyList<byte> Data, double Value, Unit ValueUnit, DateTime Timestamp)
{
    public string FullPID => PID.FullPIDString;

    public string Name => PID.Name;

    public string Unit => ValueUnit.Symbol;

    public string FormattedValue => (Value.ToString("0.##", CultureInfo.CurrentCulture) + " " + Unit).TrimEnd();

    public override string ToString() => $"{Name}: {FormattedValue}";
}
