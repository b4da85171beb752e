using OCTech.OBD2.Adapters;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Interfaces;
using OCTech.OBD2.Primitives;
using OCTech.OBD2.Protocol;
using OCTech.OBD2.Security;

namespace OCTech.OBD2.Simulations;

public sealed class SimulatedVehicle : IObdTransport
{
    const string Ecu = "7E8";
    readonly Lock gate = new();
    readonly DateTime start = DateTime.UtcNow;
    /// <summary>
    /// Codes are stored as raw two-byte trouble code values. Clear never touches the permanent
    /// list.
    /// </summary>
    readonly List<ushort> stored = [0x0133, 0x0442], pending = [0x0300], permanent = [0x0442];
    /// <summary>
    /// The vehicle starts as if codes were cleared three hours ago. kmAtClear of -212 makes PID
    /// 0x31 report 212 at t = 0.
    /// </summary>
    DateTime clearedAt = DateTime.UtcNow.AddHours(-3);
    double kmAtClear = -212;
    bool hasFreezeFrame = true;

    public string Vin { get; } = "WVWZZZ1K00W123456";

    double Seconds => (DateTime.UtcNow - start).TotalSeconds;

    /// <summary>
    /// Speed is the sum of two sine waves around 45, giving values from 0 to about 95, and is
    /// clamped so it never goes below 0.
    /// </summary>
    double Speed(double t) => Math.Max(0, 45 + 40 * Math.Sin(t / 15) + 10 * Math.Sin(t / 4));

    public Task<AdapterConnectionState> OpenAsync(ScanToolSettings settings, IProgress<string>? progress, CancellationToken cancellationToken) =>
        Task.FromResult(new AdapterConnectionState(ObdProtocol.All[6], new AdapterIdentity("Simulated vehicle", null), "13.9V", "Simulation", true));

    public Task<IReadOnlyList<EcuMessage>> RequestAsync(byte[] request, string? header, CancellationToken cancellationToken)
    {
        lock (gate)
            return Task.FromResult<IReadOnlyList<EcuMessage>>(header is null or "7E0" && request.Length > 0 && Answer(request) is { } d ? [new EcuMessage(Ecu, d)] : []);
    }

    public void Dispose() { }

    /// <summary>
    /// Each positive answer starts with the request mode plus 0x40. Unknown modes, and modes 1, 2,
    /// 6 and 9 sent without enough bytes, get the negative response 7F &lt;mode&gt; 11. Mode 02
    /// answers echo the PID and frame bytes before the data.
    /// </summary>
    byte[]? Answer(byte[] r) => r[0] switch
    {
        1 when r.Length > 1 => Live(r),
        2 when r.Length > 2 => Frozen(r[1]) is { } d ? [0x42, r[1], r[2], .. d] : null,
        3 => Codes(0x43, stored),
        7 => Codes(0x47, pending),
        0x0A => Codes(0x4A, permanent),
        4 => Clear(),
        6 when r.Length > 1 => r[1] switch
        {
            0 => [0x46, 0, 0, 0, 0, 0x01],
            0x20 => [0x46, 0x20, 0x80, 0, 0, 0],
            0x21 => [0x46, 0x21, 0x80, 0x01, 0, (byte)(hasFreezeFrame ? 0xC8 : 0x50), 0, 0, 0x01, 0x2C],
            _ => null,
        },
        9 when r.Length > 1 => r[1] switch
        {
            2 => [0x49, 2, 1, .. Vin.Select(c => (byte)c)],
            4 => [0x49, 4, 1, .. "SIM-CAL-0001\0\0\0\0"u8],
            0x0A => [0x49, 0x0A, 1, .. "ECM\0-SimulatedEngine"u8],
            _ => null,
        },
        _ => [0x7F, r[0], 0x11],
    };

    /// <summary>
    /// Several PIDs can be requested at once. Each one that is known adds its id and data bytes,
    /// and unknown ones are skipped. If none are known, there is no answer.
    /// </summary>
    byte[]? Live(byte[] r)
    {
        var answer = new List<byte> { 0x41 };
        foreach (byte pid in r.Skip(1))
            if (Value(pid) is { } d) answer.AddRange([pid, .. d]);
        return answer.Count > 1 ? [.. answer] : null;
    }

    byte[]? Value(byte pid)
    {
        // RPM is 800 below 1 km/h and 900 + 30·v otherwise. Load grows with the speed change over
        // the next second: for v = 60 and Speed(t+1) = 62, load is 20 + 16 + 15 = 51.
        double t = Seconds, v = Speed(t), rpm = v < 1 ? 800 : 900 + v * 30, load = Math.Clamp(20 + (Speed(t + 1) - v) * 8 + v / 4, 10, 90);
        // W encodes a value as two bytes, high byte first, clamped to 0–65535: rpm 2700 × 4 =
        // 10800 gives 0x2A 0x30. B clamps to 0–255.
        static byte[] W(double x) { int w = (int)Math.Clamp(x, 0, 65535); return [(byte)(w >> 8), (byte)w]; }
        static byte B(double x) => (byte)Math.Clamp(x, 0, 255);
        // Each value is pre-encoded with the inverse of the usual decoding. For example,
        // temperatures are offset by +40, percentages are multiplied by 2.55, and RPM is
        // multiplied by 4.
        return pid switch
        {
            0x00 => [0x98, 0x3F, 0x80, 0x13],
            0x20 => [0x80, 0x02, 0x80, 0x01],
            0x40 => [0x44, 0x00, 0x00, 0x10],
            0x01 => [(byte)((stored.Count > 0 ? 0x80 : 0) | stored.Count), 0x07, 0x65, (byte)(DateTime.UtcNow - clearedAt < TimeSpan.FromMinutes(5) ? 0x65 : 0x04)],
            0x04 => [B(load * 2.55)],
            0x05 => [B(Math.Min(90, 25 + t / 2) + 40)],
            0x0B => [B(30 + load * 0.7)],
            0x0C => W(rpm * 4),
            0x0D => [B(v)],
            0x0E => [B((12 + rpm / 500 + 64) * 2)],
            0x0F => [B(30 + 40)],
            0x10 => W(rpm * load / 100 * 2.4 / 120 * 100),
            0x11 => [B((10 + load * 0.7) * 2.55)],
            0x1C => [0x06],
            0x1F => W(t),
            0x21 => W(stored.Count > 0 ? 57 + t * v / 3600 : 0),
            0x2F => [B((75 - t / 120) * 2.55)],
            0x31 => W(t * 45 / 3600 - kmAtClear),
            0x42 => W(13900),
            0x46 => [20 + 40],
            0x5C => [B(Math.Min(95, 25 + t / 3) + 40)],
            _ => null,
        };
    }

    /// <summary>
    /// After a clear, only PID 0x02 (answering 0, 0) and PID 0x00 return data. Every other
    /// freeze-frame PID gets no answer.
    /// </summary>
    byte[]? Frozen(byte pid) => !hasFreezeFrame ? (pid == 2 ? [0, 0] : pid == 0 ? [0x40, 0, 0, 0] : null) : pid switch
    {
        0x00 => [0x58, 0x38, 0x00, 0x00],
        0x02 => [0x01, 0x33],
        0x04 => [0x80],
        0x05 => [0x7D],
        0x0B => [0x3C],
        0x0C => [0x2E, 0xE0],
        0x0D => [0x3C],
        _ => null,
    };

    /// <summary>
    /// The layout is the answer id, the code count, then each code as high byte and low byte. The
    /// initial stored list gives 43 02 01 33 04 42.
    /// </summary>
    static byte[] Codes(byte sid, List<ushort> codes) => [sid, (byte)codes.Count, .. codes.SelectMany(c => new[] { (byte)(c >> 8), (byte)c })];

    byte[] Clear()
    {
        stored.Clear();
        pending.Clear();
        hasFreezeFrame = false;
        clearedAt = DateTime.UtcNow;
        // Recording the current simulated distance makes PID 0x31 count again from zero.
        kmAtClear = Seconds * 45 / 3600;
        return [0x44];
    }
}
