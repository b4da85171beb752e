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
    /// <summary>Gets the mode and PID as hex, e.g. "010C".</summary>
    public string FullPID => PID.FullPIDString;

    /// <summary>Gets the parameter's name.</summary>
    public string Name => PID.Name;

    /// <summary>Gets the unit symbol of <see cref="Value"/>.</summary>
    public string Unit => ValueUnit.Symbol;

    /// <summary>Gets the value with at most two decimals and its unit, e.g. "2449.5 rpm".</summary>
    public string FormattedValue => (Value.ToString("0.##", CultureInfo.CurrentCulture) + " " + Unit).TrimEnd();

    /// <inheritdoc />
    public override string ToString() => $"{Name}: {FormattedValue}";
}
