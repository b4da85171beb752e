/*
 * A PID pairs a request (mode and id) with a name, a unit, the minimum data length and a delegate
 * that converts the answer's bytes into a value. The request bytes and the hex string both come
 * from Mode and Id, and an Id above 0xFF takes two bytes. AdvancedUserPID builds its delegate by
 * compiling user formula text and derives DataLength from the bytes that formula reads. IReadPIDs
 * lets consumers announce which PIDs they need and signal when that set changes.
 */
using Newtonsoft.Json;
using OCTech.OBD2.Units;

namespace OCTech.OBD2.Parameters;

public class PID
{
    readonly Func<IReadOnlyList<byte>, double> formula;

    public PID(byte mode, ushort id, string name, Unit unit, int dataLength, Func<IReadOnlyList<byte>, double> formula)
    {
        Mode = mode;
        Id = id;
        Name = name;
        BaseUnit = unit;
        DataLength = dataLength;
        this.formula = formula;
    }

    [JsonProperty("mode")]
    public byte Mode { get; }

    [JsonProperty("id")]
    public ushort Id { get; }

    [JsonProperty("name")]
    public string Name { get; }

    public Unit BaseUnit { get; }

    public string Unit => BaseUnit.Symbol;

    public int DataLength { get; protected set; }

    public virtual string? Header => null;

    /// <summary>
    /// For example, Mode 1 with Id 0x0C gives "010C", and Mode 0x22 with Id 0xF190 gives "22F190".
    /// </summary>
    public string FullPIDString => Mode.ToString("X2") + (Id > 0xFF ? Id.ToString("X4") : Id.ToString("X2"));

    public byte[] Request => Id > 0xFF ? [Mode, (byte)(Id >> 8), (byte)Id] : [Mode, (byte)Id];

    /// <summary>
    /// The length is checked before the formula runs, so an answer that is too short fails with the
    /// PID's name in the message.
    /// </summary>
    public virtual double Evaluate(IReadOnlyList<byte> data) =>
        data.Count < DataLength ? throw new FormatException($"{Name}: {DataLength} data bytes expected, {data.Count} received.") : formula(data);

    /// <summary>
    /// The copy wraps this instance's Evaluate, so it keeps the length check and any override.
    /// </summary>
    public PID WithMode(byte mode) => new(mode, Id, Name, BaseUnit, DataLength, Evaluate);

    public override string ToString() => $"{FullPIDString} {Name}";
}

[JsonObject(MemberSerialization.OptIn)]
public sealed class AdvancedUserPID : PID
{
    [JsonConstructor]
    public AdvancedUserPID(string name, byte mode, ushort id, string formula, string? units = null, string? header = null)
        : this(name, mode, id, formula, units, header, Parameters.Formula.Compile(formula, out int bytes)) => DataLength = bytes;

    AdvancedUserPID(string name, byte mode, ushort id, string formula, string? units, string? header, Func<IReadOnlyList<byte>, double> compiled)
        : base(mode, id, name, OCTech.OBD2.Units.Unit.FromSymbol(units), 0, compiled)
    {
        Formula = formula;
        Units = units ?? "";
        // A blank header becomes null. Anything else is trimmed and upper-cased.
        CustomHeader = string.IsNullOrWhiteSpace(header) ? null : header.Trim().ToUpperInvariant();
    }

    [JsonProperty("formula")]
    public string Formula { get; }

    [JsonProperty("units")]
    public string Units { get; }

    [JsonProperty("header")]
    public string? CustomHeader { get; }

    public override string? Header => CustomHeader;
}

public interface IReadPIDs
{
    IEnumerable<PID> RequiredPIDs => [];

    event EventHandler RequiredPIDsChanged;
}
