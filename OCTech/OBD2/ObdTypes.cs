using OCTech.OBD2.Exceptions;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.Responses;

namespace OCTech.OBD2;

/// <summary>Where the scan tool stands with the vehicle.</summary>
public enum ConnectionStatus
{
    Disconnected,
    Connecting,
    Connected,
    Simulated,
}

/// <summary>The connection status and a user-readable detail.</summary>
/// <param name="ConnectionStatus">The status.</param>
/// <param name="Message">What happened, e.g. why the last attempt failed.</param>
public sealed record ConnectionStatusDetails(ConnectionStatus ConnectionStatus, string? Message);

/// <summary>Raised when the connection status changes.</summary>
public sealed class ConnectionStatusDetailsEventArgs(ConnectionStatusDetails details) : EventArgs
{
    public ConnectionStatus ConnectionStatus { get; } = details.ConnectionStatus;

    public string? Message { get; } = details.Message;
}

/// <summary>Raised for each step of a connection attempt, for a progress display.</summary>
public sealed class ConnectionProgressEventArgs(string message) : EventArgs
{
    public string Message { get; } = message;
}

/// <summary>Raised when a connection attempt has its result.</summary>
public sealed class ConnectResultEventArgs(bool success, Exception? error) : EventArgs
{
    public bool Success { get; } = success;

    public Exception? Error { get; } = error;
}

/// <summary>Raised for each live value that arrives.</summary>
public sealed class PIDResponseEventArgs(PIDResponse pidData) : EventArgs
{
    public PIDResponse PIDData { get; } = pidData;
}

/// <summary>Raised after each round in which every required parameter was asked once.</summary>
public sealed class PIDFrameCompletedEventArgs(int frameNumber, int responseCount, TimeSpan duration) : EventArgs
{
    public int FrameNumber { get; } = frameNumber;

    public int ResponseCount { get; } = responseCount;

    public TimeSpan Duration { get; } = duration;
}

/// <summary>Reads live values while connected: the parameters that the registered readers require, round after round.</summary>
public interface IPIDMonitor
{
    bool IsMonitoring { get; }

    event EventHandler? IsMonitoringChanged;

    event EventHandler<PIDResponseEventArgs>? NewPIDResponseArrived;

    event EventHandler<PIDFrameCompletedEventArgs>? PIDFrameCompleted;

    void Register(IReadPIDs reader);

    void Unregister(IReadPIDs reader);

    void Publish(PIDResponse response);
}

/// <summary>Gives the scan tool the folder where it keeps its files.</summary>
public interface IScanToolConfigurationProvider
{
    string ApplicationDataDirectory { get; }
}
