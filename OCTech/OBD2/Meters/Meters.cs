/*
 * Decoders for emissions test data, fed by BasicScanTool with the service byte already removed.
 * MonitorStatus turns four readiness bytes into MIL state, code count and per-monitor support and
 * completion. UnitTest turns 9-byte on-board test records into scaled values with limits and
 * readable names. OxygenSensorTest scales oxygen-sensor test bytes and judges them against
 * optional limits.
 */
namespace OCTech.OBD2.Meters;

public sealed record MonitorTest(string Name, bool IsContinuous, bool Supported, bool Complete);

public sealed record MonitorStatus(bool MilOn, int DtcCount, bool IsCompressionIgnition, IReadOnlyList<MonitorTest> Monitors)
{
    static readonly string[] Continuous = ["Misfire", "Fuel system", "Comprehensive components"];
    static readonly string?[] Spark = ["Catalyst", "Heated catalyst", "Evaporative system", "Secondary air system", "A/C refrigerant", "Oxygen sensor", "Oxygen sensor heater", "EGR system"];
    /// <summary>
    /// Null entries mark bits with no compression-ignition monitor; Decode skips them.
    /// </summary>
    static readonly string?[] Compression = ["NMHC catalyst", "NOx/SCR aftertreatment", null, "Boost pressure", null, "Exhaust gas sensor", "PM filter", "EGR/VVT system"];

    /// <summary>
    /// Monitors that are supported but not yet complete.
    /// </summary>
    public IEnumerable<MonitorTest> Incomplete => Monitors.Where(m => m.Supported && !m.Complete);

    /// <summary>
    /// In d[0], bit 7 is the MIL and the low 7 bits the code count. In d[1], bit 3 selects
    /// compression-ignition names, bits 0–2 mark continuous monitors supported and bits 4–6
    /// incomplete. d[2] and d[3] do the same for eight more monitors, and a clear incomplete bit
    /// means complete. Example: [0x83, 0x07, 0x01, 0x00] gives MIL on, 3 codes, spark names, and
    /// all three continuous monitors plus Catalyst supported and complete.
    /// </summary>
    public static MonitorStatus Decode(IReadOnlyList<byte> d)
    {
        if (d.Count < 4) throw new FormatException("Monitor status needs 4 data bytes.");
        bool ci = (d[1] & 0x08) != 0;
        var monitors = new List<MonitorTest>();
        for (int i = 0; i < 3; i++) monitors.Add(new(Continuous[i], true, (d[1] >> i & 1) != 0, (d[1] >> (i + 4) & 1) == 0));
        var names = ci ? Compression : Spark;
        for (int i = 0; i < 8; i++)
            if (names[i] is { } name) monitors.Add(new(name, false, (d[2] >> i & 1) != 0, (d[3] >> i & 1) == 0));
        return new((d[0] & 0x80) != 0, d[0] & 0x7F, ci, monitors);
    }
}

public sealed record UnitTest(string Ecu, byte MonitorId, byte TestId, double Value, double Min, double Max, string Units)
{
    /// <summary>
    /// Keyed by the low seven bits of the scaling byte; value = raw × Factor + Offset.
    /// </summary>
    static readonly Dictionary<byte, (double Factor, string Unit, double Offset)> Scaling = new()
    {
        [0x01] = (1, "", 0), [0x02] = (0.1, "", 0), [0x03] = (0.01, "", 0), [0x04] = (0.001, "", 0), [0x05] = (0.0000305, "", 0), [0x06] = (0.000305, "", 0),
        [0x07] = (0.25, "rpm", 0), [0x08] = (0.01, "km/h", 0), [0x09] = (1, "km/h", 0), [0x0A] = (0.000122, "V", 0), [0x0B] = (0.001, "V", 0),
        [0x0C] = (0.01, "V", 0), [0x0E] = (0.001, "A", 0), [0x10] = (1, "ms", 0), [0x12] = (1, "s", 0), [0x14] = (1, "Ω", 0), [0x16] = (0.1, "°C", -40),
        [0x17] = (0.01, "kPa", 0), [0x1A] = (1, "kPa", 0), [0x1C] = (0.01, "°", 0), [0x1E] = (0.0000305, "λ", 0), [0x24] = (1, "counts", 0),
        [0x25] = (1, "km", 0), [0x27] = (0.01, "g/s", 0), [0x2F] = (0.01, "%", 0),
    };

    /// <summary>
    /// Example: MID 0x06 gives Bank 2 - Sensor 2 (5/4 + 1, 5%4 + 1). IDs outside the listed ranges
    /// fall back to the hex form.
    /// </summary>
    public string MonitorName => MonitorId switch
    {
        >= 0x01 and <= 0x10 => $"Oxygen sensor monitor Bank {(MonitorId - 1) / 4 + 1} - Sensor {(MonitorId - 1) % 4 + 1}",
        >= 0x21 and <= 0x24 => $"Catalyst monitor Bank {MonitorId - 0x20}",
        >= 0x31 and <= 0x34 => $"EGR monitor Bank {MonitorId - 0x30}",
        >= 0x35 and <= 0x38 => $"VVT monitor Bank {MonitorId - 0x34}",
        0x39 => "EVAP monitor (cap off / 0.150\")", 0x3A => "EVAP monitor (0.090\")", 0x3B => "EVAP monitor (0.040\")", 0x3C => "EVAP monitor (0.020\")",
        0x3D => "Purge flow monitor",
        >= 0x41 and <= 0x50 => $"Oxygen sensor heater monitor Bank {(MonitorId - 0x41) / 4 + 1} - Sensor {(MonitorId - 0x41) % 4 + 1}",
        >= 0x61 and <= 0x64 => $"Heated catalyst monitor Bank {MonitorId - 0x60}",
        >= 0x71 and <= 0x74 => $"Secondary air monitor {MonitorId - 0x70}",
        >= 0x81 and <= 0x84 => $"Fuel system monitor Bank {MonitorId - 0x80}",
        0xA1 => "Misfire monitor general data",
        >= 0xA2 and <= 0xAD => $"Misfire cylinder {MonitorId - 0xA1}",
        _ => $"Monitor ${MonitorId:X2}",
    };

    /// <summary>
    /// TIDs 1–10 share the oxygen-sensor test names.
    /// </summary>
    public string TestName => TestId switch
    {
        >= 0x01 and <= 0x0A => OxygenSensorTest.TestNames[TestId - 1],
        0x0B => "EWMA misfire counts for last 10 driving cycles",
        0x0C => "Misfire counts for last/current driving cycle",
        _ => $"Manufacturer test ${TestId:X2}",
    };

    public string Description => $"{MonitorName}: {TestName}";

    /// <summary>
    /// Both limits are inclusive.
    /// </summary>
    public bool Passed => Value >= Min && Value <= Max;

    /// <summary>
    /// Reads whole 9-byte records [MID, TID, scaling byte, value, min, max] with big-endian 16-bit
    /// numbers and ignores a trailing partial record. A scaling byte of 0x80 or more makes the
    /// numbers signed and drops the offset; unknown scaling uses factor 1 and no unit. Example:
    /// scaling 0x16 with raw 0x0BB8 gives 3000 × 0.1 − 40 = 260 °C.
    /// </summary>
    public static IEnumerable<UnitTest> Decode(string ecu, IReadOnlyList<byte> data)
    {
        for (int i = 0; i + 9 <= data.Count; i += 9)
        {
            byte uas = data[i + 2];
            bool signed = uas >= 0x80;
            var (factor, unit, offset) = Scaling.GetValueOrDefault((byte)(uas & 0x7F), (1, "", 0));
            if (signed) offset = 0;
            double Read(int at) => (signed ? (short)(data[at] << 8 | data[at + 1]) : data[at] << 8 | data[at + 1]) * factor + offset;
            yield return new UnitTest(ecu, data[i], data[i + 1], Read(i + 3), Read(i + 5), Read(i + 7), unit);
        }
    }
}

public sealed record OxygenSensorTest(byte TestId, byte Sensor, double Value, double? Min, double? Max)
{
    internal static readonly string[] TestNames =
    [
        "Rich to lean sensor threshold voltage", "Lean to rich sensor threshold voltage", "Low sensor voltage for switch time calculation",
        "High sensor voltage for switch time calculation", "Rich to lean sensor switch time", "Lean to rich sensor switch time",
        "Minimum sensor voltage for test cycle", "Maximum sensor voltage for test cycle", "Time between sensor transitions", "Sensor period",
    ];

    public string Description => TestId is >= 1 and <= 10 ? TestNames[TestId - 1] : $"Manufacturer test ${TestId:X2}";

    /// <summary>
    /// Sensor 5 maps to Bank 2 - Sensor 1.
    /// </summary>
    public string Location => $"Bank {(Sensor - 1) / 4 + 1} - Sensor {(Sensor - 1) % 4 + 1}";

    public string Units => TestId is 5 or 6 or 9 or 10 ? "s" : "V";

    /// <summary>
    /// A missing limit counts as passed.
    /// </summary>
    public bool Passed => (Min is null || Value >= Min) && (Max is null || Value <= Max);

    /// <summary>
    /// Expects [TID, sensor, value, min, max], and fewer than three bytes gives null. The scale
    /// depends on the TID: TID 1 with value 100 gives 0.5 V. Limits are read only when both bytes
    /// exist and are not both zero.
    /// </summary>
    public static OxygenSensorTest? Decode(IReadOnlyList<byte> d)
    {
        if (d.Count < 3) return null;
        double scale = d[0] switch { 5 or 6 => 0.004, 9 or 10 => 0.04, _ => 0.005 };
        bool limits = d.Count >= 5 && (d[3] != 0 || d[4] != 0);
        return new(d[0], d[1], d[2] * scale, limits ? d[3] * scale : null, limits ? d[4] * scale : null);
    }
}
