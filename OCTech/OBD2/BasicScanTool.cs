/*
 * Abstract OBD-II scan tool that turns service requests into decoded results over an IObdTransport
 * that a subclass supplies through Transport. Every request goes through RequestAsync, which
 * reports connection failures to OnConnectionLost before rethrowing. AskAsync then keeps only
 * positive replies that echo the request and strips the service byte. Supported-PID bitmaps are
 * read range by range through SupportedAsync and cached here. PID values are converted with
 * UnitSystemProvider, and trouble-code reads update LastTroubleCodes and post messages through the
 * optional Messenger.
 */
using CommunityToolkit.Mvvm.Messaging;
using OCTech.OBD2.Adapters;
using OCTech.OBD2.CommunicationStrategies;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Exceptions;
using OCTech.OBD2.Interfaces;
using OCTech.OBD2.Meters;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Primitives;
using OCTech.OBD2.Primitives.Messages;
using OCTech.OBD2.TroubleCodes;
using OCTech.OBD2.Type;
using OCTech.OBD2.Units;

namespace OCTech.OBD2;

public abstract class BasicScanTool
{
    /// <summary>
    /// Union of PID numbers reported by any ECU in the last ReadSupportedPIDsAsync, including range
    /// markers such as 0x20 and 0x40.
    /// </summary>
    readonly HashSet<byte> supported = [];
    /// <summary>
    /// The same supported numbers kept separately for each ECU name.
    /// </summary>
    readonly Dictionary<string, SortedSet<byte>> supportedByEcu = [];

    protected BasicScanTool(ScanToolSettings settings, IUnitSystemProvider unitSystemProvider, IMessenger? messenger)
    {
        Settings = settings;
        UnitSystemProvider = unitSystemProvider;
        Messenger = messenger;
    }

    public ScanToolSettings Settings { get; }

    public IUnitSystemProvider UnitSystemProvider { get; }

    public AdapterConnectionState? AdapterConnectionState { get; protected set; }

    public IReadOnlySet<byte> SupportedPidNumbers => supported;

    public IReadOnlyDictionary<string, SortedSet<byte>> SupportedPidNumbersByEcu => supportedByEcu;

    /// <summary>
    /// Rebuilt on each read: drops multiples of 0x20 (the range-marker PIDs), sorts the rest and
    /// leaves out numbers with no StandardPIDs entry.
    /// </summary>
    public IReadOnlyList<PID> SupportedPIDs => [.. supported.Where(p => p % 0x20 != 0).Order().Select(p => StandardPIDs.Get(p)).OfType<PID>()];

    public TroubleCodeGroup? LastTroubleCodes { get; private set; }

    protected IMessenger? Messenger { get; }

    protected IObdTransport? Transport { get; set; }

    /// <summary>
    /// Simulated counts as not real; only Connected returns true.
    /// </summary>
    public static bool IsRealConnection(ConnectionStatus status) => status == ConnectionStatus.Connected;

    protected abstract void OnConnectionLost(ObdConnectionException error);

    /// <summary>
    /// Throws NotConnectedException when no transport is set. An ObdConnectionException is passed
    /// to OnConnectionLost and then rethrown unchanged, so callers still see the failure; other
    /// exceptions are not intercepted.
    /// </summary>
    public async Task<IReadOnlyList<EcuMessage>> RequestAsync(byte[] request, string? header = null, CancellationToken cancellationToken = default)
    {
        var transport = Transport ?? throw new NotConnectedException();
        try
        {
            return await transport.RequestAsync(request, header, cancellationToken);
        }
        catch (ObdConnectionException e)
        {
            OnConnectionLost(e);
            throw;
        }
    }

    /// <summary>
    /// Keeps replies whose first byte is the service plus 0x40 and, for requests of two or more
    /// bytes, whose second byte echoes request[1], then drops the service byte. Example: request
    /// [1, 0x0C] with reply [0x41, 0x0C, 0x1A, 0xF8] yields (ecu, [0x0C, 0x1A, 0xF8]).
    /// </summary>
    async Task<List<(string Ecu, byte[] Data)>> AskAsync(byte[] request, CancellationToken ct) =>
        [.. (await RequestAsync(request, null, ct))
            .Where(m => m.Data.Length >= Math.Min(request.Length, 2) && m.Data[0] == request[0] + 0x40 && (request.Length < 2 || m.Data[1] == request[1]))
            .Select(m => (m.Ecu, m.Data[1..]))];

    public async Task<IReadOnlySet<byte>> ReadSupportedPIDsAsync(CancellationToken cancellationToken = default)
    {
        // The per-ECU map is cleared before querying and filled as answers arrive. The combined
        // set is replaced only after SupportedAsync returns, so a failed query leaves the previous
        // combined set in place.
        supportedByEcu.Clear();
        var found = await SupportedAsync(r => [1, r], 1, null, cancellationToken, supportedByEcu);
        supported.Clear();
        supported.UnionWith(found);
        return supported;
    }

    /// <summary>
    /// Walks ranges 0x00, 0x20 … 0xE0, decoding each reply's bitmap after skip echoed bytes. Skip
    /// is 1 for service 01 and 06 replies, and 2 for service 02, whose reply also echoes the frame
    /// number. When ecu is given, only that ECU's replies count.
    /// </summary>
    async Task<SortedSet<byte>> SupportedAsync(Func<byte, byte[]> request, int skip, string? ecu, CancellationToken ct, Dictionary<string, SortedSet<byte>>? perEcu = null)
    {
        var set = new SortedSet<byte>();
        for (int range = 0; range < 0x100; range += 0x20)
        {
            foreach (var (e, d) in await AskAsync(request((byte)range), ct))
                if (ecu is null || e == ecu)
                {
                    set.UnionWith(StandardPIDs.DecodeSupported(range, d[skip..]));
                    // Also accumulates each ECU's own set, creating it on that ECU's first reply.
                    if (perEcu is not null) (perEcu.TryGetValue(e, out var own) ? own : perEcu[e] = []).UnionWith(StandardPIDs.DecodeSupported(range, d[skip..]));
                }
            // Moves on only while the union so far contains the next range's marker PID; for
            // example, range 0x00 continues only if some reply set the bit for 0x20.
            if (!set.Contains((byte)(range + 0x20))) break;
        }
        return set;
    }

    /// <summary>
    /// Null when no ECU gives a usable answer.
    /// </summary>
    public async Task<PIDResponse?> ReadPIDAsync(PID pid, CancellationToken cancellationToken = default) =>
        (await ReadPIDsAsync([pid], cancellationToken)).FirstOrDefault();

    public async Task<IReadOnlyList<PIDResponse>> ReadPIDsAsync(IEnumerable<PID> pids, CancellationToken cancellationToken = default)
    {
        var results = new List<PIDResponse>();
        // Groups come from PollingPlan, and batching applies only when the protocol is known to be
        // CAN. Each group is sent as one request with its first PID's header.
        foreach (var group in PollingPlan.Plan(pids, Settings.PollingStrategy, AdapterConnectionState?.Protocol.IsCan == true))
        {
            byte[] request = PollingPlan.Request(group);
            foreach (var m in await RequestAsync(request, group[0].Header, cancellationToken))
            {
                // Batched replies are split per PID. A single-PID reply must echo every request
                // byte after the service byte, and its data starts after them: request [1, 0x0D]
                // with reply [0x41, 0x0D, 0x40] gives [0x40]. The first answer for a PID wins, so
                // later ECUs' answers are dropped.
                if (group.Count > 1 && m.Data is [0x41, ..])
                {
                    foreach (var (pid, data) in PollingPlan.Split(group, m.Data[1..]))
                        if (!results.Any(r => r.PID == pid)) Add(pid, m.Ecu, data);
                }
                else if (group.Count == 1 && m.Data.Length >= request.Length && m.Data[0] == request[0] + 0x40 && m.Data.AsSpan(1, request.Length - 1).SequenceEqual(request.AsSpan(1)) && !results.Any(r => r.PID == group[0]))
                    Add(group[0], m.Ecu, m.Data[request.Length..]);
            }
        }
        return results;

        void Add(PID pid, string ecu, byte[] data)
        {
            // Values that fail to evaluate are skipped rather than added.
            if (Respond(pid, ecu, data) is { } r) results.Add(r);
        }
    }

    /// <summary>
    /// Returns null when the PID's formula throws FormatException. Otherwise it converts the raw
    /// value into the current unit system and stamps it with UTC time.
    /// </summary>
    PIDResponse? Respond(PID pid, string ecu, byte[] data)
    {
        double raw;
        try { raw = pid.Evaluate(data); }
        catch (FormatException) { return null; }
        var (value, unit) = UnitSystemProvider.UnitSystem.Convert(raw, pid.BaseUnit);
        return new PIDResponse(pid, ecu, data, value, unit, DateTime.UtcNow);
    }

    public async Task<FreezeFrame?> ReadFreezeFrameAsync(CancellationToken cancellationToken = default)
    {
        // Service 02 PID 02 frame 0 reports the code that stored the freeze frame. Its data after
        // the service byte is [02, frame, high, low], and the first ECU with a nonzero code is
        // used.
        var (ecu, dtc) = (await AskAsync([2, 2, 0], cancellationToken)).FirstOrDefault(a => a.Data.Length >= 4 && (a.Data[2] | a.Data[3]) != 0);
        // No such ECU means there is no freeze frame.
        if (dtc is null) return null;
        // Reads that ECU's frame-0 supported PIDs; skip 2 drops the echoed PID and frame bytes.
        var pids = await SupportedAsync(r => [2, r, 0], 2, ecu, cancellationToken);
        var values = new List<PIDResponse>();
        // Skips range markers and PID 02 itself. Each value is read with [2, pid, 0], its data
        // starts after the echoed PID and frame bytes, and it is evaluated with the mode-02 form
        // of the PID.
        foreach (byte p in pids.Where(p => p % 0x20 != 0 && p != 2))
            if (StandardPIDs.Get(p) is { } pid && (await AskAsync([2, p, 0], cancellationToken)).FirstOrDefault(a => a.Ecu == ecu).Data is { Length: > 2 } d
                && Respond(pid.WithMode(2), ecu, d[2..]) is { } r)
                values.Add(r);
        return new FreezeFrame(new TroubleCode(TroubleCode.Decode(dtc[2], dtc[3]), TroubleCodeType.Stored, ecu), ecu, values);
    }

    public async Task<TroubleCodeGroup> ReadTroubleCodesAsync(ReadCodeOptions options = ReadCodeOptions.DefaultForRead, CancellationToken cancellationToken = default)
    {
        var perEcu = new SortedDictionary<string, List<TroubleCode>>(StringComparer.Ordinal);
        // True unless the protocol is known to be non-CAN, including when no adapter state exists;
        // passed to TroubleCode.DecodeAll.
        bool counted = AdapterConnectionState?.Protocol.IsCan != false;
        // Service 03 gives stored codes, 07 pending codes and 0x0A permanent codes; only the flags
        // set in options are read.
        foreach (var (flag, mode, type) in new[] { (ReadCodeOptions.Stored, 3, TroubleCodeType.Stored), (ReadCodeOptions.Pending, 7, TroubleCodeType.Pending), (ReadCodeOptions.Permanent, 0x0A, TroubleCodeType.Permanent) })
        {
            if (!options.HasFlag(flag)) continue;
            // An ObdResponseException retries the same service until attempt reaches
            // Settings.DtcReadRetries, so the default of 1 allows two tries. After that the
            // exception propagates and no group is stored.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    foreach (var (ecu, data) in await AskAsync([(byte)mode], cancellationToken))
                    {
                        if (!perEcu.TryGetValue(ecu, out var list)) perEcu[ecu] = list = [];
                        // Duplicates within one ECU reply are dropped; codes from different
                        // services stay as separate entries.
                        list.AddRange(TroubleCode.DecodeAll(data, counted).Distinct().Select(c => new TroubleCode(c, type, ecu)));
                    }
                    break;
                }
                catch (ObdResponseException) when (attempt < Settings.DtcReadRetries) { }
            }
        }
        // ECUs appear in ordinal name order because perEcu is a SortedDictionary.
        var group = new TroubleCodeGroup([.. perEcu.Select(e => new EcuTroubleCodes(e.Key, e.Value))], DateTime.UtcNow);
        LastTroubleCodes = group;
        Messenger?.Send(new TroubleCodesReadMessage(group));
        return group;
    }

    public async Task<bool> ClearTroubleCodesAsync(CancellationToken cancellationToken = default)
    {
        var answers = await RequestAsync([4], null, cancellationToken);
        // Success needs at least one reply, with every reply starting with 0x44; no reply counts
        // as failure. LastTroubleCodes is cleared either way.
        bool ok = answers.Count > 0 && answers.All(a => a.Data is [0x44, ..]);
        LastTroubleCodes = null;
        Messenger?.Send(new TroubleCodesClearedMessage(ok));
        return ok;
    }

    /// <summary>
    /// PID 01 covers status since codes were cleared and PID 0x41 the current drive cycle. The
    /// reply must carry the PID byte plus the four status bytes MonitorStatus.Decode needs,
    /// otherwise the result is null.
    /// </summary>
    public async Task<MonitorStatus?> ReadMonitorStatusAsync(bool thisDriveCycle = false, CancellationToken cancellationToken = default) =>
        (await AskAsync([1, (byte)(thisDriveCycle ? 0x41 : 0x01)], cancellationToken)).FirstOrDefault(a => a.Data.Length >= 5).Data is { } d ? MonitorStatus.Decode(d[1..]) : null;

    public async Task<IReadOnlyList<OxygenSensorTest>> ReadOxygenSensorTestsAsync(CancellationToken cancellationToken = default)
    {
        // Sensor bitmask from PID 0x13 when supported, else 1, so only sensor 1 is tried; a value
        // of 0x03 tries sensors 1 and 2.
        int present = supported.Contains(0x13) && await ReadPIDAsync(StandardPIDs.Get(0x13)!, cancellationToken) is { } r ? (int)r.Value : 1;
        var tests = new List<OxygenSensorTest>();
        for (byte sensor = 1; sensor <= 8; sensor++)
            for (byte tid = 1; tid <= 10 && (present >> (sensor - 1) & 1) != 0; tid++)
            {
                // The request is [5, tid, sensor]. The reply data after the service byte is [tid,
                // sensor, value, min, max], and only the matching sensor is kept.
                var answer = (await AskAsync([5, tid, sensor], cancellationToken)).FirstOrDefault(a => a.Data.Length > 1 && a.Data[1] == sensor);
                // No answer to TID 1 skips that sensor's remaining TIDs; gaps at later TIDs are
                // just passed over.
                if (answer.Data is null && tid == 1) break;
                if (answer.Data is not null && OxygenSensorTest.Decode(answer.Data) is { } t) tests.Add(t);
            }
        return tests;
    }

    public async Task<IReadOnlyList<UnitTest>> ReadOnBoardTestsAsync(CancellationToken cancellationToken = default)
    {
        // Service 06 supported monitor IDs, read with the same chained bitmap walk across all
        // ECUs.
        var mids = await SupportedAsync(r => [6, r], 1, null, cancellationToken);
        var tests = new List<UnitTest>();
        // Each reply's data begins with the MID byte, which UnitTest.Decode reads as the first
        // byte of each 9-byte record.
        foreach (byte mid in mids.Where(m => m % 0x20 != 0))
            foreach (var (ecu, d) in await AskAsync([6, mid], cancellationToken)) tests.AddRange(UnitTest.Decode(ecu, d));
        return tests;
    }

    /// <summary>
    /// Service 09 info type 02: the first two data bytes are skipped and only letters and digits
    /// are kept. The first ECU with a non-empty result wins, or null if none.
    /// </summary>
    public async Task<string?> ReadVinAsync(CancellationToken cancellationToken = default) =>
        (await AskAsync([9, 2], cancellationToken)).Select(a => new string(Text(a.Data[2..]).Where(char.IsLetterOrDigit).ToArray())).FirstOrDefault(v => v.Length > 0);

    public async Task<VehicleInformation> ReadVehicleInformationAsync(CancellationToken cancellationToken = default)
    {
        string? vin = await ReadVinAsync(cancellationToken);
        var cal = await AskAsync([9, 4], cancellationToken);
        var cvn = await AskAsync([9, 6], cancellationToken);
        var names = await AskAsync([9, 0x0A], cancellationToken);
        // Any ECU answering one of the three info types gets an entry, in ordinal order. Type 0x0A
        // supplies its name text, 04 is cut into 16-byte text pieces with empty ones dropped, and
        // 06 into 4-byte upper-case hex strings with a short final piece dropped.
        var ecus = cal.Concat(cvn).Concat(names).Select(a => a.Ecu).Distinct().Order(StringComparer.Ordinal).Select(ecu => new EcuInformation(ecu,
            names.Where(n => n.Ecu == ecu).Select(n => Text(n.Data[2..])).FirstOrDefault(),
            [.. cal.Where(c => c.Ecu == ecu).SelectMany(c => c.Data[2..].Chunk(16)).Select(Text).Where(t => t.Length > 0)],
            [.. cvn.Where(c => c.Ecu == ecu).SelectMany(c => c.Data[2..].Chunk(4)).Where(c => c.Length == 4).Select(Convert.ToHexString)]));
        return new VehicleInformation(vin, [.. ecus]);
    }

    /// <summary>
    /// Keeps printable ASCII 0x20–0x7E, dropping padding such as zero bytes, then trims spaces.
    /// </summary>
    static string Text(byte[] bytes) => new string([.. bytes.Where(b => b is >= 0x20 and < 0x7F).Select(b => (char)b)]).Trim();
}
