/*
 * Shared types for connection status and live PID monitoring: status enums, event argument
 * classes, and IPIDMonitor. Through IPIDMonitor, readers register, responses are published and
 * frame completion is signaled; the file also holds the application-data directory contract.
 */
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.Responses;

namespace OCTech.OBD2;

public enum ConnectionStatus
{
    Disconnected,
    Connecting,
    Connected,
    /// <summary>
    /// Kept apart from Connected; BasicScanTool.IsRealConnection treats only Connected as real.
    /// </summary>
    Simulated,
}

public sealed record ConnectionStatusDetails(ConnectionStatus ConnectionStatus, string? Message);

/// <summary>
/// Copies both fields out of the details record at construction.
/// </summary>
public sealed class ConnectionStatusDetailsEventArgs(ConnectionStatusDetails details) : EventArgs
{
    public ConnectionStatus ConnectionStatus { get; } = details.ConnectionStatus;

    public string? Message { get; } = details.Message;
}

public sealed class ConnectionProgressEventArgs(string message) : EventArgs
{
    public string Message { get; } = message;
}

public sealed class ConnectResultEventArgs(bool success, Exception? error) : EventArgs
{
    public bool Success { get; } = success;

    public Exception? Error { get; } = error;
}

public sealed class PIDResponseEventArgs(PIDResponse pidData) : EventArgs
{
    public PIDResponse PIDData { get; } = pidData;
}

public sealed class PIDFrameCompletedEventArgs(int frameNumber, int responseCount, TimeSpan duration) : EventArgs
{
    public int FrameNumber { get; } = frameNumber;

    public TimeSpan Duration { get; } = duration;
}

public interface IPIDMonitor
{
    bool IsMonitoring { get; }

    bool IsPaused { get; set; }

    event EventHandler? IsMonitoringChanged;

    event EventHandler<PIDResponseEventArgs>? NewPIDResponseArrived;

    event EventHandler<PIDFrameCompletedEventArgs>? PIDFrameCompleted;

    void Register(IReadPIDs reader);

    void Unregister(IReadPIDs reader);

    void Publish(PIDResponse response);
}

public interface IScanToolConfigurationProvider
{
    string ApplicationDataDirectory { get; }
}
