// Stand-in for a car's OBD-II control units (engine 7E8, transmission 7E9): a drive that changes over time, trouble codes, monitors, VIN.
namespace Elm327Simulator;

public sealed class SimulatedCar
{
    static readonly (double T, double Speed)[] Drive = [(0, 0), (10, 0), (25, 60), (40, 100), (70, 105), (85, 40), (105, 45), (115, 0), (120, 0)];
    static readonly (int Delay, int Bit)[] MonitorReadyAfter = [(40, 6), (90, 5), (150, 7), (240, 0)];
    readonly Lock gate = new();
    readonly DateTime start = DateTime.UtcNow;
    double lastT, distance = 1234, distanceAtClear = 1180, clearedAt = -3600 * 5, milOnAt = -600;
    byte[]? freezeFrame = [0x03, 0x01, 0x99, 0x7A, 0x8C, 0x88, 0x48, 0x26, 0x44, 0x48, 0x8A, 0x3F, 0x42];
    int warmUps = 3;

    public string Vin { get; } = "1G1ZD5ST4MF123456";

    public List<ushort> Stored { get; } = [0x0301, 0x0420];

    public List<ushort> Pending { get; } = [0x0171];

    public List<ushort> Permanent { get; } = [0x0420];

    /// <summary>
    /// Any ECU number other than 0x7E8 answers as the transmission, which has no codes and answers
    /// only mode 01 PIDs 00, 01 and 0D and mode 09; on an unknown request it returns null, while
    /// the engine returns 7F, the mode and 11.
    /// </summary>
    public byte[]? Answer(int ecu, byte[] req)
    {
        lock (gate)
        {
            Advance();
            bool engine = ecu == 0x7E8;
            byte mode = req[0];
            return mode switch
            {
                0x01 => Multi(req, pid => engine ? EngineValue(pid) : TransValue(pid)),
                0x02 when engine && req.Length >= 3 => Frame(req[1]) is { } d ? [0x42, req[1], req[2], .. d] : null,
                0x03 => Codes(0x43, engine ? Stored : []),
                0x07 => Codes(0x47, engine ? Pending : []),
                0x0A => Codes(0x4A, engine ? Permanent : []),
                0x04 => Clear04(engine),
                0x05 when engine && req.Length >= 3 => O2Test(req[1], req[2]),
                0x06 when engine && req.Length >= 2 => Mode06(req[1]),
                0x09 when req.Length >= 2 => Info(engine, req[1]),
                _ => engine ? [0x7F, mode, 0x11] : null,
            };
        }
    }

    byte[] Clear04(bool engine)
    {
        if (engine)
        {
            // Permanent codes are kept; a request to any other ECU clears nothing yet still gets
            // 44.
            Stored.Clear(); Pending.Clear(); freezeFrame = null;
            clearedAt = lastT; distanceAtClear = distance; warmUps = 0;
        }
        return [0x44];
    }

    void Advance()
    {
        double now = (DateTime.UtcNow - start).TotalSeconds;
        // Time moves only when a request arrives: the odometer adds each 0.5 s step of the speed
        // profile up to the time since construction, and the profile repeats every 120 s.
        for (; lastT < now; lastT += 0.5) distance += Speed(lastT) * Math.Min(0.5, now - lastT) / 3600;
    }

    int Incomplete(double since)
    {
        int bits = 0xE5;
        foreach (var (delay, bit) in MonitorReadyAfter)
            if (lastT - since > delay) bits &= ~(1 << bit);
        return bits;
    }

    static double Speed(double t)
    {
        t %= 120;
        for (int i = 1; i < Drive.Length; i++)
            if (t <= Drive[i].T)
                return Drive[i - 1].Speed + (Drive[i].Speed - Drive[i - 1].Speed) * (t - Drive[i - 1].T) / (Drive[i].T - Drive[i - 1].T);
        return 0;
    }

    static byte[]? Multi(byte[] req, Func<byte, byte[]?> value)
    {
        var outp = new List<byte> { 0x41 };
        foreach (byte pid in req.Skip(1))
            if (value(pid) is { } d) { outp.Add(pid); outp.AddRange(d); }
        return outp.Count > 1 ? [.. outp] : null;
    }

    static byte[] Bitmap(IEnumerable<int> pids, int basePid)
    {
        uint bits = 0;
        foreach (int p in pids)
            if (p > basePid && p <= basePid + 32) bits |= 1u << (32 - (p - basePid));
        return [(byte)(bits >> 24), (byte)(bits >> 16), (byte)(bits >> 8), (byte)bits];
    }

    static readonly int[] EnginePids = [0x01, 0x03, 0x04, 0x05, 0x06, 0x07, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x10, 0x11, 0x13, 0x14, 0x15, 0x1C, 0x1F, 0x20,
        0x21, 0x2F, 0x30, 0x31, 0x33, 0x3C, 0x40, 0x41, 0x42, 0x44, 0x46, 0x4D, 0x4E, 0x51, 0x5C, 0x5E];

    static byte[] Word(double v) { int w = (int)Math.Clamp(Math.Round(v), 0, 65535); return [(byte)(w >> 8), (byte)w]; }
    static byte B(double v) => (byte)Math.Clamp(Math.Round(v), 0, 255);

    byte[]? EngineValue(byte pid)
    {
        double t = lastT, v = Speed(t), accel = Speed(t + 0.5) - Speed(t - 0.5);
        int gear = v < 20 ? 1 : v < 40 ? 2 : v < 60 ? 3 : v < 85 ? 4 : 5;
        double rpm = Math.Max(780 + 20 * Math.Sin(t), v * new[] { 0, 110, 62, 44, 34, 27 }[gear]);
        double load = Math.Clamp(18 + 0.22 * v + 9 * accel, 12, 95), coolant = 90 - 70 * Math.Exp(-t / 100);
        double maf = rpm / 120 * 2.0 * 1.2 * load / 100;
        if (pid % 0x20 == 0) return pid <= 0x40 ? Bitmap(EnginePids, pid) : null;
        return pid switch
        {
            0x01 => Status(Stored.Count, Incomplete(clearedAt)),
            0x03 => [0x02, 0x00],
            0x04 => [B(load * 2.55)],
            0x05 => [B(coolant + 40)],
            0x06 => [B(128 + 4 * Math.Sin(t / 3) * 1.28)],
            0x07 => [B(128 + 6.3 * 1.28)],
            0x0B => [B(28 + load * 0.7)],
            0x0C => Word(rpm * 4),
            0x0D => [B(v)],
            0x0E => [B((10 + rpm / 400 + 64) * 2)],
            0x0F => [B(25 + 6 * (1 - v / 120) + 40)],
            0x10 => Word(maf * 100),
            0x11 => [B((12 + load * 0.6) * 2.55)],
            0x13 => [0x03],
            0x14 => [B((0.45 + 0.4 * Math.Sin(t * 5)) * 200), 0x80],
            0x15 => [B((0.45 + 0.35 * Math.Sin(t * 5 + 0.5)) * 200), 0xFF],
            0x1C => [0x01],
            0x1F => Word(t),
            0x21 => Word(Stored.Count > 0 ? (distance - 1200) : 0),
            0x2F => [B(Math.Max(5, 62 - t * 0.01) * 2.55)],
            0x30 => [B(warmUps)],
            0x31 => Word(distance - distanceAtClear),
            0x33 => [101],
            0x3C => Word((300 + load * 4 + 40) * 10),
            0x41 => Status(0, Incomplete(0)),
            0x42 => Word(14100 + 100 * Math.Sin(t / 7)),
            0x44 => [0x80, 0x00],
            0x46 => [18 + 40],
            0x4D => Word(Stored.Count > 0 ? (t - milOnAt) / 60 : 0),
            0x4E => Word((t - clearedAt) / 60),
            0x51 => [0x01],
            0x5C => [B(coolant - 5 + 40)],
            0x5E => Word(maf / 14.7 / 745 * 3600 * 20),
            _ => null,
        };
    }

    static byte[] Status(int count, int incomplete) => [(byte)((count > 0 ? 0x80 : 0) | count), 0x07, 0xE5, (byte)incomplete];

    byte[]? TransValue(byte pid) => pid switch
    {
        0x00 => Bitmap([0x01, 0x0D], 0),
        0x01 => [0x00, 0x00, 0x00, 0x00],
        0x0D => [B(Speed(lastT))],
        _ => null,
    };

    byte[]? Frame(byte pid)
    {
        if (freezeFrame is null) return pid == 0 ? Bitmap([0x02], 0) : pid == 2 ? [0, 0] : null;
        int[] pids = [0x02, 0x04, 0x05, 0x06, 0x07, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F, 0x11];
        int[] at = [0, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12], len = [2, 1, 1, 1, 1, 1, 2, 1, 1, 1, 1];
        if (pid == 0) return Bitmap(pids, 0);
        int i = Array.IndexOf(pids, (int)pid);
        return i < 0 ? null : freezeFrame[at[i]..(at[i] + len[i])];
    }

    static byte[] Codes(byte sid, List<ushort> codes) => [sid, (byte)codes.Count, .. codes.SelectMany(c => new[] { (byte)(c >> 8), (byte)c })];

    byte[]? O2Test(byte tid, byte sensor)
    {
        if (sensor is not (1 or 2) || tid is 0 or > 0x0A) return null;
        byte[] values = [90, 90, 60, 150, 18, 21, 12, 172, 25, 30];
        byte v = values[tid - 1];
        return tid < 5 ? [0x45, tid, sensor, v, 0, 0] : [0x45, tid, sensor, v, (byte)(tid is 7 ? 0 : 5), (byte)(tid is 7 ? 40 : tid is 8 ? 255 : 60)];
    }

    byte[]? Mode06(byte mid)
    {
        (byte Mid, byte Tid, byte Uas, int Value, int Min, int Max)[] tests =
        [
            (0x01, 0x01, 0x0A, 3690, 0, 4096), (0x01, 0x05, 0x10, 72, 0, 200),
            (0x21, 0x80, 0x01, Stored.Contains(0x0420) ? 812 : 190, 0, 600),
            (0x31, 0x80, 0x17, 2740, 1200, 8000), (0x39, 0x80, 0x17, 164, 0, 500),
            (0x41, 0x81, 0x0E, 690, 400, 2000), (0xA2, 0x0B, 0x24, Stored.Contains(0x0301) ? 74 : 0, 0, 30), (0xA3, 0x0B, 0x24, 0, 0, 30),
        ];
        // For 240 s after a clear, every mode 06 value, minimum and maximum reads 0.
        bool cleared = lastT - clearedAt < 240;
        if (mid % 0x20 == 0) return mid <= 0xA0 ? [0x46, mid, .. Bitmap(tests.Select(x => (int)x.Mid).Append(mid < 0xA0 ? mid + 0x20 : 0), mid)] : null;
        var rows = tests.Where(x => x.Mid == mid).ToList();
        if (rows.Count == 0) return null;
        var outp = new List<byte> { 0x46 };
        foreach (var r in rows)
            outp.AddRange([r.Mid, r.Tid, r.Uas, .. Word(cleared ? 0 : r.Value), .. Word(cleared ? 0 : r.Min), .. Word(cleared ? 0 : r.Max)]);
        return [.. outp];
    }

    byte[]? Info(bool engine, byte pid)
    {
        static byte[] Text(string s, int len) => [.. s.PadRight(len, '\0').Take(len).Select(c => (byte)c)];
        return pid switch
        {
            0x00 => [0x49, 0x00, .. Bitmap(engine ? new[] { 0x02, 0x04, 0x06, 0x0A } : [0x04, 0x06, 0x0A], 0)],
            0x02 when engine => [0x49, 0x02, 0x01, .. Text(Vin, 17)],
            0x04 => [0x49, 0x04, 0x01, .. Text(engine ? "12690552AB" : "24265053TC", 16)],
            0x06 => [0x49, 0x06, 0x01, .. (engine ? new byte[] { 0x1A, 0x2B, 0x3C, 0x4D } : [0x5E, 0x6F, 0x70, 0x81])],
            0x0A => [0x49, 0x0A, 0x01, .. Text(engine ? "ECM\0-EngineControl" : "TCM\0-TransmissionCtl", 20)],
            _ => null,
        };
    }
}
