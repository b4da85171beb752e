/*
 * EcuMessage carries one ECU's raw answer bytes together with its address. NameOf maps a few known
 * addresses to readable names. Vin offers VIN checks: the format test, the make taken from the
 * leading manufacturer prefix, and the model year from the year character. VehicleInformation
 * groups a VIN with per-ECU identification data and exposes the make through Vin.GetMake.
 */
namespace OCTech.OBD2.Primitives;

public sealed record EcuMessage(string Ecu, byte[] Data)
{
    /// <summary>
    /// The address is upper-cased before matching, so "7e8" also maps to Engine. An unknown address
    /// keeps its original spelling after "ECU ".
    /// </summary>
    public static string NameOf(string ecu) => ecu.ToUpperInvariant() switch
    {
        "7E8" or "18DAF110" or "10" => "Engine",
        "7E9" or "18DAF118" or "18" or "1A" => "Transmission",
        "7EA" or "18DAF128" => "ABS / Chassis",
        _ => "ECU " + ecu,
    };
}

public static class Vin
{
    const string YearCodes = "ABCDEFGHJKLMNPRSTVWXY123456789";
    /// <summary>
    /// GetMake takes the first prefix in this array order that matches. "1G1…" therefore gives
    /// Chevrolet, not General Motors, because the longer prefixes come first.
    /// </summary>
    static readonly (string Wmi, string Make)[] Makers =
    [
        ("1G1", "Chevrolet"), ("1GC", "Chevrolet"), ("1G", "General Motors"), ("1FA", "Ford"), ("1FT", "Ford"), ("1FM", "Ford"), ("WF0", "Ford"),
        ("1C", "Chrysler"), ("1J", "Jeep"), ("1HG", "Honda"), ("2HG", "Honda"), ("JHM", "Honda"), ("JT", "Toyota"), ("4T", "Toyota"), ("5YJ", "Tesla"),
        ("1N", "Nissan"), ("JN", "Nissan"), ("5N1", "Nissan"), ("JF", "Subaru"), ("JM", "Mazda"), ("JA", "Mitsubishi"), ("JS", "Suzuki"),
        ("KMH", "Hyundai"), ("KNA", "Kia"), ("KND", "Kia"), ("WBA", "BMW"), ("WBS", "BMW M"), ("WMW", "MINI"), ("WDB", "Mercedes-Benz"),
        ("WDD", "Mercedes-Benz"), ("W1K", "Mercedes-Benz"), ("WAU", "Audi"), ("WVW", "Volkswagen"), ("WV", "Volkswagen"), ("3VW", "Volkswagen"),
        ("WP0", "Porsche"), ("W0L", "Opel"), ("TMB", "Škoda"), ("VSS", "SEAT"), ("VF1", "Renault"), ("VF3", "Peugeot"), ("VF7", "Citroën"),
        ("ZFA", "Fiat"), ("ZAR", "Alfa Romeo"), ("SAJ", "Jaguar"), ("SAL", "Land Rover"), ("YV", "Volvo"), ("YS3", "Saab"),
    ];

    /// <summary>
    /// `and` binds tighter than `or` in this pattern, so it accepts digits, or upper-case letters
    /// other than I, O and Q. Lower-case letters fail.
    /// </summary>
    public static bool IsWellFormed(string? vin) => vin is { Length: 17 } && vin.All(c => c is (>= '0' and <= '9') or (>= 'A' and <= 'Z') and not ('I' or 'O' or 'Q'));

    /// <summary>
    /// VINs shorter than three characters, null, and VINs with no matching prefix all give
    /// "Unknown". Matching ignores case.
    /// </summary>
    public static string GetMake(string? vin) =>
        vin is { Length: >= 3 } ? Makers.Where(m => vin.StartsWith(m.Wmi, StringComparison.OrdinalIgnoreCase)).Select(m => m.Make).FirstOrDefault() ?? "Unknown" : "Unknown";

    public static int? GetModelYear(string? vin)
    {
        if (!IsWellFormed(vin)) return null;
        // The tenth character is looked up in YearCodes, and its index is the offset from 1980.
        // For 'M' the index is 11, giving 1991. If the seventh character is a letter, 30 is added,
        // giving 2021. A '0' in that position is not in the table, so the result is null.
        int i = YearCodes.IndexOf(vin![9]);
        return i < 0 ? null : 1980 + i + (char.IsLetter(vin[6]) ? 30 : 0);
    }
}

public sealed record EcuInformation(string Ecu, string? Name, IReadOnlyList<string> CalibrationIds, IReadOnlyList<string> Cvns);

public sealed record VehicleInformation(string? Vin, IReadOnlyList<EcuInformation> Ecus)
{
    public string Make => Primitives.Vin.GetMake(Vin);
}
