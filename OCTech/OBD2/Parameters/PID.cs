using Newtonsoft.Json;
using OCTech.OBD2.Units;

namespace OCTech.OBD2.Parameters;

/// <summary>A parameter the vehicle reports: a request (mode and PID number) and the formula that turns the answer's data bytes into a value.</summary>
public class PID
{
    readonly Func<IReadOnlyList<byte>, double> formula;

    /// <summary>Initializes a parameter.</summary>
    /// <param name="mode">The OBD service (0x01 for live data, 0x22 for manufacturer data…).</param>
    /// <param name="id">The PID number (one or two bytes).</param>
    /// <param name="name">The display name.</param>
    /// <param name="unit">The unit the formula yields.</param>
    /// <param name="dataLength">The number of data bytes the answer carries.</param>
    /// <param name="formula">Computes the value from the data bytes A, B, C… (index 0, 1, 2…).</param>
    public PID(byte mode, ushort id, string name, Unit unit, int dataLength, Func<IReadOnlyList<byte>, double> formula)
    {
        Mode = mode;
        Id = id;
        Name = name;
        BaseUnit = unit;
        DataLength = dataLength;
        this.formula = formula;
    }

    /// <summary>Gets the OBD service of the request.</summary>
    [JsonProperty("mode")]
    public byte Mode { get; }

    /// <summary>Gets the PID number.</summary>
    [JsonProperty("id")]
    public ushort Id { get; }

    /// <summary>Gets the display name.</summary>
    [JsonProperty("name")]
    public string Name { get; }

    /// <summary>Gets the unit the formula yields.</summary>
    public Unit BaseUnit { get; }

    /// <summary>Gets the symbol of <see cref="BaseUnit"/>.</summary>
    public string Unit => BaseUnit.Symbol;

    /// <summary>Gets the number of data bytes in an answer.</summary>
    public int DataLength { get; protected set; }

    /// <summary>Gets the CAN header (e.g. "7E0") the request goes to, or null for the functional (broadcast) address.</summary>
    public virtual string? Header => null;

    /// <summary>Gets the mode and PID as hex, e.g. "010C" or "22F40D".</summary>
    public string FullPIDString => Mode.ToString("X2") + (Id > 0xFF ? Id.ToString("X4") : Id.ToString("X2"));

    /// <summary>Gets the request bytes.</summary>
    public byte[] Request => Id > 0xFF ? [Mode, (byte)(Id >> 8), (byte)Id] : [Mode, (byte)Id];

    /// <summary>Computes the value from the answer's data bytes (without the service and PID bytes).</summary>
    /// <exception cref="FormatException">The answer carries fewer bytes than the formula needs.</exception>
    public virtual double Evaluate(IReadOnlyList<byte> data) =>
        data.Count < DataLength ? throw new FormatException($"{Name}: {DataLength} data bytes expected, {data.Count} received.") : formula(data);

    /// <summary>Returns the same parameter under another service (mode 02 freeze frames use the mode 01 formulas).</summary>
    public PID WithMode(byte mode) => new(mode, Id, Name, BaseUnit, DataLength, Evaluate);

    /// <inheritdoc />
    public override string ToString() => $"{FullPIDString} {Name}";
}

/// <summary>A parameter the user defines: a request, a formula over the data bytes A, B, C… and a unit.</summary>
[JsonObject(MemberSerialization.OptIn)]
public sealed class AdvancedUserPID : PID
{
    /// <summary>Initializes a user-defined parameter.</summary>
    /// <param name="name">The display name.</param>
    /// <param name="mode">The OBD service, e.g. 0x01 or 0x22.</param>
    /// <param name="id">The PID number.</param>
    /// <param name="formula">The formula, e.g. "(A*256+B)/4"; see <see cref="Parameters.Formula"/>.</param>
    /// <param name="units">The unit symbol; a known symbol (km/h, °C…) follows the user's unit system.</param>
    /// <param name="header">The CAN header to send to, or null to broadcast.</param>
    /// <exception cref="FormatException">The formula is not valid.</exception>
    [JsonConstructor]
    public AdvancedUserPID(string name, byte mode, ushort id, string formula, string? units = null, string? header = null)
        : this(name, mode, id, formula, units, header, Parameters.Formula.Compile(formula, out int bytes)) => DataLength = bytes;

    AdvancedUserPID(string name, byte mode, ushort id, string formula, string? units, string? header, Func<IReadOnlyList<byte>, double> compiled)
        : base(mode, id, name, OCTech.OBD2.Units.Unit.FromSymbol(units), 0, compiled)
    {
        Formula = formula;
        Units = units ?? "";
        CustomHeader = string.IsNullOrWhiteSpace(header) ? null : header.Trim().ToUpperInvariant();
    }

    /// <summary>Gets the formula text.</summary>
    [JsonProperty("formula")]
    public string Formula { get; }

    /// <summary>Gets the unit symbol the user entered.</summary>
    [JsonProperty("units")]
    public string Units { get; }

    /// <summary>Gets the CAN header the user entered.</summary>
    [JsonProperty("header")]
    public string? CustomHeader { get; }

    /// <inheritdoc />
    public override string? Header => CustomHeader;
}

/// <summary>Something that shows live values and so needs some parameters read while connected.</summary>
public interface IReadPIDs
{
    /// <summary>Gets the parameters to read.</summary>
    IEnumerable<PID> RequiredPIDs => [];

    /// <summary>Occurs when <see cref="RequiredPIDs"/> changes.</summary>
    event EventHandler RequiredPIDsChanged;
}
