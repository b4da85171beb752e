/*
 * PIDMonitor keeps a background loop that reads, each frame, the combined PIDs its registered
 * readers need. It raises an event for each response and one for each completed frame. Update
 * alone decides whether the loop runs: the tool must be connected, not paused, and at least one
 * PID must be required. Connection changes, pausing, registration, reader changes and Dispose all
 * call it. The gate lock guards the reader list and the loop's token source. UnitSystemProvider
 * holds the current unit system and announces every assignment.
 */
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.PIDs;
using OCTech.OBD2.Units;

namespace OCTech.OBD2.Services;

public sealed class PIDMonitor : IPIDMonitor, IDisposable
{
    readonly ScanTool scanTool;
    readonly List<IReadPIDs> readers = [];
    readonly Lock gate = new();
    CancellationTokenSource? loop;
    /// <summary>
    /// Counts completed frames. The first one reported is 1.
    /// </summary>
    int frame;

    public PIDMonitor(ScanTool scanTool)
    {
        this.scanTool = scanTool;
        scanTool.OnConnectionStateChanged += (_, _) => Update();
    }

    public bool IsMonitoring { get; private set; }

    public bool IsPaused { get; set { field = value; Update(); } }

    public event EventHandler? IsMonitoringChanged;

    public event EventHandler<PIDResponseEventArgs>? NewPIDResponseArrived;

    public event EventHandler<PIDFrameCompletedEventArgs>? PIDFrameCompleted;

    public IReadOnlyList<PID> RequiredPIDs
    {
        get
        {
            IReadPIDs[] current;
            lock (gate) current = [.. readers];
            // The readers are copied under the lock, and their PIDs are queried outside it.
            // PID_NONE is dropped. One-byte mode 01 PIDs are kept only if the vehicle reports them
            // as supported, while other modes and two-byte ids always pass. Duplicates are merged
            // by PID string and header, so two readers asking for 010C produce one request, but
            // the same PID with different headers is read once per header.
            return [.. current.SelectMany(r => r.RequiredPIDs).Where(p => p is not PID_NONE && (p.Mode != 1 || p.Id > 0xFF || scanTool.SupportedPidNumbers.Contains((byte)p.Id)))
                .DistinctBy(p => (p.FullPIDString, p.Header))];
        }
    }

    public void Register(IReadPIDs reader)
    {
        lock (gate)
        {
            // Registering the same reader twice is ignored, so its handler is never attached
            // twice.
            if (readers.Contains(reader)) return;
            readers.Add(reader);
        }
        reader.RequiredPIDsChanged += OnRequiredPIDsChanged;
        Update();
    }

    public void Unregister(IReadPIDs reader)
    {
        // Unregistering a reader that was never registered does nothing.
        lock (gate)
            if (!readers.Remove(reader)) return;
        reader.RequiredPIDsChanged -= OnRequiredPIDsChanged;
        Update();
    }

    /// <summary>
    /// Lets outside code feed a response to the same subscribers as the polling loop.
    /// </summary>
    public void Publish(PIDResponse response) => NewPIDResponseArrived?.Invoke(this, new(response));

    public void Dispose()
    {
        // With no readers left, RequiredPIDs is empty, so Update stops the loop.
        lock (gate) readers.Clear();
        Update();
    }

    void OnRequiredPIDsChanged(object? sender, EventArgs e) => Update();

    void Update()
    {
        bool run = scanTool.IsConnected && !IsPaused && RequiredPIDs.Count > 0;
        lock (gate)
        {
            // Nothing happens if the loop is already in the wanted state. This keeps a second loop
            // from starting.
            if (run == (loop is not null)) return;
            if (run)
            {
                loop = new CancellationTokenSource();
                var token = loop.Token;
                // The token is taken before the source can be replaced. Cancelling it is how the
                // loop is stopped.
                _ = Task.Run(() => RunAsync(token), CancellationToken.None);
            }
            else
            {
                loop!.Cancel();
                loop = null;
            }
            IsMonitoring = run;
        }
        // The event is raised outside the lock, so handlers may call back into the monitor.
        IsMonitoringChanged?.Invoke(this, EventArgs.Empty);
    }

    async Task RunAsync(CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            var started = DateTime.UtcNow;
            try
            {
                // The PID list is recomputed every frame, so reader changes take effect on the
                // next read.
                var responses = await scanTool.ReadPIDsAsync(RequiredPIDs, ct);
                foreach (var response in responses) NewPIDResponseArrived?.Invoke(this, new(response));
                PIDFrameCompleted?.Invoke(this, new(++frame, responses.Count, DateTime.UtcNow - started));
                // The delay pads each frame up to MonitorIntervalMs. With a 500 ms interval and a
                // 320 ms read, the loop waits 180 ms. A read that takes longer than the interval
                // gives no wait.
                await Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, scanTool.Settings.MonitorIntervalMs - (DateTime.UtcNow - started).TotalMilliseconds)), ct);
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception) when (scanTool.IsConnected)
            {
                // While still connected, a failed frame is retried after at least 100 ms. This
                // wait ignores cancellation, and the while check then ends the loop.
                await Task.Delay(Math.Max(100, scanTool.Settings.MonitorIntervalMs), CancellationToken.None);
            }
            catch (Exception)
            {
                // An error after the connection is gone ends the loop.
                return;
            }
        }
    }
}

public sealed class UnitSystemProvider(UnitSystem? unitSystem = null) : IUnitSystemProvider
{
    /// <summary>
    /// Without an argument, the unit system starts as Metric.
    /// </summary>
    UnitSystem current = unitSystem ?? UnitSystem.Metric;

    public UnitSystem UnitSystem
    {
        get => current;
        set
        {
            current = value;
            // The event is raised on every assignment, even when the value does not change.
            UnitSystemChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public event EventHandler? UnitSystemChanged;
}
