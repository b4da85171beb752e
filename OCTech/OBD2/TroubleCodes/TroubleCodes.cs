/*
 * Turns raw OBD-II diagnostic bytes into five-character trouble code strings, groups the codes by
 * reporting ECU and type, and gives each code a readable description. TroubleCode.DecodeAll walks
 * response bytes two at a time through Decode. Each resulting string can be wrapped in a
 * TroubleCode, whose Description calls TroubleCodeDescriptions.Describe on every access. Describe
 * checks a fixed table first, then falls back to rules built from the code's letter and digits.
 * EcuTroubleCodes and TroubleCodeGroup only aggregate, holding the codes per ECU together with a
 * read time.
 */
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.Primitives;
using OCTech.OBD2.Type;

namespace OCTech.OBD2.TroubleCodes;

/// <summary>
/// Bit flags, so the choices combine; DefaultForRead is 7, meaning all three kinds.
/// </summary>
[Flags]
public enum ReadCodeOptions
{
    None = 0,
    Stored = 1,
    Pending = 2,
    Permanent = 4,
    DefaultForRead = Stored | Pending | Permanent,
}

public sealed record TroubleCode(string Code, TroubleCodeType Type, string Ecu)
{
    public string Description => TroubleCodeDescriptions.Describe(Code);

    /// <summary>
    /// The top two bits of the first byte pick the letter from "PCBU", the next two bits give the
    /// second digit, the low nibble gives the third hex digit, and the second byte gives the last
    /// two hex digits. For example, 0xC1 and 0x00 give U, 0, 1 and "00", so "U0100".
    /// </summary>
    public static string Decode(byte a, byte b) => $"{"PCBU"[a >> 6]}{(a >> 4) & 3}{a & 0xF:X}{b:X2}";

    /// <summary>
    /// When hasCount is set, the first byte is skipped. A pair of 0x00 0x00 is skipped as padding,
    /// and an odd trailing byte is ignored. Example: 02 01 33 00 00 04 20 with hasCount yields
    /// P0133 and P0420.
    /// </summary>
    public static IEnumerable<string> DecodeAll(IReadOnlyList<byte> data, bool hasCount)
    {
        for (int i = hasCount ? 1 : 0; i + 1 < data.Count; i += 2)
            if (data[i] != 0 || data[i + 1] != 0) yield return Decode(data[i], data[i + 1]);
    }

    public override string ToString() => $"{Code} {Description}";
}

public sealed record EcuTroubleCodes(string Ecu, IReadOnlyList<TroubleCode> Codes)
{
    public string EcuName => EcuMessage.NameOf(Ecu);
}

public sealed record TroubleCodeGroup(IReadOnlyList<EcuTroubleCodes> Ecus, DateTime ReadAt)
{
    public IEnumerable<TroubleCode> Codes => Ecus.SelectMany(e => e.Codes);

    /// <summary>
    /// Sums each ECU's list without removing duplicates, so a code reported by two ECUs counts
    /// twice.
    /// </summary>
    public int Count => Ecus.Sum(e => e.Codes.Count);

    public bool IsEmpty => Count == 0;

    public IEnumerable<TroubleCode> GetCodes(TroubleCodeType type) => Codes.Where(c => c.Type == type);
}

public sealed record FreezeFrame(TroubleCode Code, string Ecu, IReadOnlyList<PIDResponse> Values);

public static class TroubleCodeDescriptions
{
    /// <summary>
    /// Each entry is "code=text". Entries are split on '|' or newline, then on the first '='. A
    /// segment with no '=' or a repeated code makes type initialization throw.
    /// </summary>
    static readonly Dictionary<string, string> Known = """
        P0100=Mass or volume air flow circuit malfunction|P0101=Mass or volume air flow circuit range/performance
        P0110=Intake air temperature circuit malfunction|P0115=Engine coolant temperature circuit malfunction
        P0120=Throttle/pedal position sensor A circuit malfunction|P0128=Coolant thermostat (coolant temperature below regulating temperature)
        P0130=O2 sensor circuit malfunction (Bank 1 Sensor 1)|P0133=O2 sensor circuit slow response (Bank 1 Sensor 1)
        P0135=O2 sensor heater circuit malfunction (Bank 1 Sensor 1)|P0171=System too lean (Bank 1)|P0172=System too rich (Bank 1)
        P0174=System too lean (Bank 2)|P0175=System too rich (Bank 2)|P0300=Random/multiple cylinder misfire detected
        P0325=Knock sensor 1 circuit malfunction|P0335=Crankshaft position sensor A circuit malfunction|P0340=Camshaft position sensor circuit malfunction
        P0401=Exhaust gas recirculation flow insufficient detected|P0420=Catalyst system efficiency below threshold (Bank 1)
        P0430=Catalyst system efficiency below threshold (Bank 2)|P0442=Evaporative emission control system leak detected (small leak)
        P0455=Evaporative emission control system leak detected (gross leak)|P0456=Evaporative emission control system leak detected (very small leak)
        P0500=Vehicle speed sensor malfunction|P0505=Idle control system malfunction|P0562=System voltage low
        P0700=Transmission control system malfunction|C0035=Left front wheel speed sensor circuit
        U0100=Lost communication with ECM/PCM A|U0101=Lost communication with TCM
        """.Split('|', '\n').Select(s => s.Trim().Split('=', 2)).ToDictionary(p => p[0], p => p[1]);

    /// <summary>
    /// Indexed by the third character of a P code read as a hex digit, 0 to C; entries 7 to 9 and A
    /// to C repeat.
    /// </summary>
    static readonly string[] PowertrainAreas =
    [
        "Fuel and air metering and auxiliary emission controls", "Fuel and air metering", "Fuel and air metering (injector circuit)",
        "Ignition system or misfire", "Auxiliary emission controls", "Vehicle speed, idle control and auxiliary inputs",
        "Computer and auxiliary outputs", "Transmission", "Transmission", "Transmission", "Hybrid propulsion", "Hybrid propulsion", "Hybrid propulsion",
    ];

    /// <summary>
    /// A second digit of 1 counts as manufacturer-specific for every letter, 2 counts for C, B and
    /// U, and 3 counts only for P3000 to P33FF. For example, P1234 and B2100 match, but P3400 does
    /// not.
    /// </summary>
    public static bool IsManufacturerSpecific(string code) =>
        code.Length == 5 && (code[1] == '1' || (code[1] == '2' && code[0] != 'P') || (code[1] == '3' && code[0] == 'P' && code[2] < '4'));

    public static string Describe(string code)
    {
        code = code.Trim().ToUpperInvariant();
        if (Known.TryGetValue(code, out var known)) return known;
        // Rejects anything not shaped as a letter, then 0 to 3, then three hex digits.
        if (code.Length != 5 || "PCBU".IndexOf(code[0]) < 0 || code[1] is < '0' or > '3' || !code[2..].All(Uri.IsHexDigit)) return "Unknown code";
        // Reads the last two characters as a decimal number; if they contain A to F, parsing fails
        // and n is 0.
        int n = int.TryParse(code[3..], out var v) ? v : 0;
        // && binds tighter than ||, so this matches P0301 to P0312; for example, P0304 gives
        // cylinder 4.
        if (code.StartsWith("P030") && n is >= 1 and <= 12 || code.StartsWith("P031") && n <= 12) return $"Cylinder {n} misfire detected";
        if (code.StartsWith("P02") && n is >= 1 and <= 12) return $"Injector circuit malfunction - Cylinder {n}";
        // P0351 maps to coil A and P0352 to coil B, up to P0362 as coil L.
        if (code.StartsWith("P03") && n is >= 51 and <= 62) return $"Ignition coil {(char)('A' + n - 51)} primary/secondary circuit malfunction";
        string system = code[0] switch { 'P' => "Powertrain", 'C' => "Chassis", 'B' => "Body", _ => "Network communication" };
        if (IsManufacturerSpecific(code)) return $"Manufacturer-specific code ({system.ToLowerInvariant()})";
        // The third character read as hex selects the area; for example, P0457 reaches area 4 and
        // gives "Powertrain: Auxiliary emission controls".
        int area = Convert.ToInt32(code[2].ToString(), 16);
        // P3 codes and areas D to F fall back to the generic text, for example P0D00.
        return code[0] == 'P' && code[1] != '3' && area < PowertrainAreas.Length ? $"{system}: {PowertrainAreas[area]}" : $"{system}: generic code";
    }
}
