/*
 * Static catalog of standard mode-01 PIDs with names, units, data lengths and formulas, built once
 * into a dictionary keyed by PID number. Small helpers hold the shared formulas. The eight
 * oxygen-sensor voltage PIDs and the seven supported-PID range entries are generated rather than
 * listed. DecodeSupported turns a supported-PID bitmap into PID numbers for BasicScanTool, while
 * All and Get give ordered and keyed access.
 */
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Units;

namespace OCTech.OBD2.PIDs;

public static class StandardPIDs
{
    static double A(IReadOnlyList<byte> d) => d[0];
    /// <summary>
    /// Big-endian 16-bit value: for engine speed, [0x1A, 0xF8] gives 6904, divided by 4 to 1726
    /// rpm.
    /// </summary>
    static double W(IReadOnlyList<byte> d) => d[0] * 256 + d[1];
    /// <summary>
    /// Scales a byte to 0–100, so 0xFF gives 100.
    /// </summary>
    static double Pct(IReadOnlyList<byte> d) => d[0] * 100 / 255.0;
    /// <summary>
    /// Offsets by −40, so a byte of 90 gives 50.
    /// </summary>
    static double Temp(IReadOnlyList<byte> d) => d[0] - 40;
    /// <summary>
    /// Maps 0x80 to 0, 0x00 to −100 and 0xFF to about 99.2.
    /// </summary>
    static double Trim(IReadOnlyList<byte> d) => d[0] / 1.28 - 100;
    /// <summary>
    /// Cast to uint so a set top bit gives a positive number rather than a negative int.
    /// </summary>
    static double Bits(IReadOnlyList<byte> d) => (uint)(d[0] << 24 | d[1] << 16 | d[2] << 8 | d[3]);
    /// <summary>
    /// Every PID built here is mode 1.
    /// </summary>
    static PID P(int id, string name, Unit unit, int length, Func<IReadOnlyList<byte>, double> f) => new(1, (ushort)id, name, unit, length, f);

    /// <summary>
    /// ToDictionary throws on a duplicate ID during type initialization, so each ID must appear
    /// once across the list and both generated ranges. Generated oxygen-sensor entries take
    /// 0x14–0x1B (bank i/4 + 1, sensor i%4 + 1) and read only the first of their two bytes.
    /// Supported-PID entries take 0x00 through 0xC0.
    /// </summary>
    static readonly Dictionary<int, PID> ById = new PID[]
    {
        P(0x01, "Monitor status since DTCs cleared", Unit.Count, 4, d => d[0] & 0x7F),
        P(0x03, "Fuel system status", Unit.None, 2, A),
        P(0x04, "Calculated engine load", Unit.Percent, 1, Pct),
        P(0x05, "Engine coolant temperature", Unit.Celsius, 1, Temp),
        P(0x06, "Short term fuel trim - Bank 1", Unit.Percent, 1, Trim),
        P(0x07, "Long term fuel trim - Bank 1", Unit.Percent, 1, Trim),
        P(0x08, "Short term fuel trim - Bank 2", Unit.Percent, 1, Trim),
        P(0x09, "Long term fuel trim - Bank 2", Unit.Percent, 1, Trim),
        P(0x0A, "Fuel pressure", Unit.Kilopascal, 1, d => d[0] * 3),
        P(0x0B, "Intake manifold absolute pressure", Unit.Kilopascal, 1, A),
        P(0x0C, "Engine speed", Unit.RevolutionsPerMinute, 2, d => W(d) / 4),
        P(0x0D, "Vehicle speed", Unit.KilometersPerHour, 1, A),
        P(0x0E, "Timing advance", Unit.Degree, 1, d => d[0] / 2.0 - 64),
        P(0x0F, "Intake air temperature", Unit.Celsius, 1, Temp),
        P(0x10, "Mass air flow rate", Unit.GramsPerSecond, 2, d => W(d) / 100),
        P(0x11, "Throttle position", Unit.Percent, 1, Pct),
        P(0x13, "Oxygen sensors present", Unit.None, 1, A),
        P(0x1C, "OBD standard", Unit.None, 1, A),
        P(0x1F, "Run time since engine start", Unit.Second, 2, W),
        P(0x21, "Distance traveled with MIL on", Unit.Kilometer, 2, W),
        P(0x22, "Fuel rail pressure (relative to vacuum)", Unit.Kilopascal, 2, d => W(d) * 0.079),
        P(0x23, "Fuel rail gauge pressure", Unit.Kilopascal, 2, d => W(d) * 10),
        P(0x2C, "Commanded EGR", Unit.Percent, 1, Pct),
        P(0x2D, "EGR error", Unit.Percent, 1, Trim),
        P(0x2E, "Commanded evaporative purge", Unit.Percent, 1, Pct),
        P(0x2F, "Fuel tank level input", Unit.Percent, 1, Pct),
        P(0x30, "Warm-ups since codes cleared", Unit.Count, 1, A),
        P(0x31, "Distance traveled since codes cleared", Unit.Kilometer, 2, W),
        P(0x32, "Evap. system vapor pressure", Unit.Pascal, 2, d => (short)(d[0] << 8 | d[1]) / 4.0),
        P(0x33, "Absolute barometric pressure", Unit.Kilopascal, 1, A),
        P(0x3C, "Catalyst temperature - Bank 1, Sensor 1", Unit.Celsius, 2, d => W(d) / 10 - 40),
        P(0x3D, "Catalyst temperature - Bank 2, Sensor 1", Unit.Celsius, 2, d => W(d) / 10 - 40),
        P(0x3E, "Catalyst temperature - Bank 1, Sensor 2", Unit.Celsius, 2, d => W(d) / 10 - 40),
        P(0x3F, "Catalyst temperature - Bank 2, Sensor 2", Unit.Celsius, 2, d => W(d) / 10 - 40),
        P(0x42, "Control module voltage", Unit.Volt, 2, d => W(d) / 1000),
        P(0x43, "Absolute load value", Unit.Percent, 2, d => W(d) * 100 / 255),
        P(0x44, "Commanded air-fuel equivalence ratio", Unit.Ratio, 2, d => W(d) * 2 / 65536),
        P(0x45, "Relative throttle position", Unit.Percent, 1, Pct),
        P(0x46, "Ambient air temperature", Unit.Celsius, 1, Temp),
        P(0x47, "Absolute throttle position B", Unit.Percent, 1, Pct),
        P(0x49, "Accelerator pedal position D", Unit.Percent, 1, Pct),
        P(0x4A, "Accelerator pedal position E", Unit.Percent, 1, Pct),
        P(0x4C, "Commanded throttle actuator", Unit.Percent, 1, Pct),
        P(0x4D, "Time run with MIL on", Unit.Minute, 2, W),
        P(0x4E, "Time since trouble codes cleared", Unit.Minute, 2, W),
        P(0x51, "Fuel type", Unit.None, 1, A),
        P(0x52, "Ethanol fuel", Unit.Percent, 1, Pct),
        P(0x59, "Fuel rail absolute pressure", Unit.Kilopascal, 2, d => W(d) * 10),
        P(0x5A, "Relative accelerator pedal position", Unit.Percent, 1, Pct),
        P(0x5B, "Hybrid battery pack remaining life", Unit.Percent, 1, Pct),
        P(0x5C, "Engine oil temperature", Unit.Celsius, 1, Temp),
        P(0x5D, "Fuel injection timing", Unit.Degree, 2, d => W(d) / 128 - 210),
        P(0x5E, "Engine fuel rate", Unit.LitersPerHour, 2, d => W(d) / 20),
        P(0x61, "Driver's demand engine torque", Unit.Percent, 1, d => d[0] - 125),
        P(0x62, "Actual engine torque", Unit.Percent, 1, d => d[0] - 125),
    }
    .Concat(Enumerable.Range(0, 8).Select(i => P(0x14 + i, $"Oxygen sensor voltage - Bank {i / 4 + 1}, Sensor {i % 4 + 1}", Unit.Volt, 2, d => d[0] / 200.0)))
    .Concat(Enumerable.Range(0, 7).Select(i => P(i * 0x20, $"PIDs supported [{i * 0x20 + 1:X2}-{i * 0x20 + 0x20:X2}]", Unit.None, 4, Bits)))
    .ToDictionary(p => (int)p.Id);

    /// <summary>
    /// Sorted by ID once at type initialization.
    /// </summary>
    public static IReadOnlyList<PID> All { get; } = [.. ById.Values.OrderBy(p => p.Id)];

    /// <summary>
    /// Null for numbers with no entry.
    /// </summary>
    public static PID? Get(int pid) => ById.GetValueOrDefault(pid);

    /// <summary>
    /// Bit 7 of the first byte stands for basePid + 1, and each following bit adds one; a shorter
    /// bitmap covers fewer PIDs. Example: base 0 with first byte 0xBE yields 0x01 and 0x03–0x07.
    /// </summary>
    public static IEnumerable<byte> DecodeSupported(int basePid, IReadOnlyList<byte> bitmap)
    {
        for (int i = 0; i < 32 && i / 8 < bitmap.Count; i++)
            if ((bitmap[i / 8] & (0x80 >> (i % 8))) != 0) yield return (byte)(basePid + i + 1);
    }
}
