/*
 * Holds one PID answer from one ECU: the raw bytes, the computed value with its unit, and a
 * timestamp. The formatted value shows at most two decimals in the current culture.
 */
using System.Globalization;
using OCTech.OBD2.Units;

namespace OCTech.OBD2.Parameters.Responses;

public sealed record PIDResponse(PID PID, string Ecu, IReadOnlyList<byte> Data, double Value, Unit ValueUnit, DateTime Timestamp)
{
    public string FullPID => PID.FullPIDString;

    public string Name => PID.Name;

    public string Unit => ValueUnit.Symbol;

    /// <summary>
    /// When the unit symbol is empty, TrimEnd removes the trailing space.
    /// </summary>
    public string FormattedValue => (Value.ToString("0.##", CultureInfo.CurrentCulture) + " " + Unit).TrimEnd();

    public override string ToString() => $"{Name}: {FormattedValue}";
}
