using OCTech.OBD2.Exceptions;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Parameters.Responses;

namespace OCTech.OBD2;

/// <summary>Where the scan tool stands with the vehicle.</summary>
public enum ConnectionStatus
{
    /// <summary>Not connected.</summary>
    Disconnected,
    /// <summary>A connection attempt is running.</summary>
    Connecting,
    /// <summary>Connected to a real vehicle through an adapter.</summary>
    Connected,
    /// <summary>Connected to the app's simulated vehicle.</summary>
    Simulated,
}

/// <summary>The connection status and a user-readable detail.</summary>
/// <param name="ConnectionStatus">The status.</param>
/// <param name="Message">What happened, e.g. why the last attempt failed.</param>
public sealed record ConnectionStatusDetails(ConnectionStatus ConnectionStatus, string? Message);

/// <summary>Raised when the connection status changes.</summary>
public sealed class ConnectionStatusDetailsEventArgs(ConnectionStatusDetails details) : EventArgs
{
    /// <summary>Gets the new status.</summary>
    public ConnectionStatus ConnectionStatus { get; } = details.ConnectionStatus;

    /// <summary>Gets the user-readable detail.</summary>
    public string? Message { get; } = details.Message;
}

/// <summary>Raised for each step of a connection attempt, for a progress display.</summary>
public sealed class ConnectionProgressEventArgs(string message) : EventArgs
{
    /// <summary>Gets the step.</summary>
    public string Message { get; } = message;
}

/// <summary>Raised when a connection attempt has its result.</summary>
public sealed class ConnectResultEventArgs(bool success, Exception? error) : EventArgs
{
    /// <summary>Gets whether the vehicle is connected.</summary>
    public bool Success { get; } = success;

    /// <summary>Gets why the attempt failed, or null.</summary>
    public Exception? Error { get; } = error;
}

/// <summary>Raised for each live value that arrives.</summary>
public sealed class PIDResponseEventArgs(PIDResponse pidData) : EventArgs
{
    /// <summary>Gets the value.</summary>
    public PIDResponse PIDData { get; } = pidData;
}

/// <summary>Raised after each round in which every required parameter was asked once.</summary>
public sealed class PIDFrameCompletedEventArgs(int frameNumber, int responseCount, TimeSpan duration) : EventArgs
{
    /// <summary>Gets the round's number.</summary>
    public int FrameNumber { get; } = frameNumber;

    /// <summary>Gets how many values arrived.</summary>
    public int ResponseCount { get; } = responseCount;

    /// <summary>Gets how long the round took.</summary>
    public TimeSpan Duration { get; } = duration;
}

/// <summary>Reads live values while connected: the parameters that the registered readers require, round after round.</summary>
public interface IPIDMonitor
{
    /// <summary>Gets whether values are being read.</summary>
    bool IsMonitoring { get; }

    /// <summary>Occurs when <see cref="IsMonitoring"/> changes.</summary>
    event EventHandler? IsMonitoringChanged;

    /// <summary>Occurs for each value read (on a background thread).</summary>
    event EventHandler<PIDResponseEventArgs>? NewPIDResponseArrived;

    /// <summary>Occurs after each round (on a background thread).</summary>
    event EventHandler<PIDFrameCompletedEventArgs>? PIDFrameCompleted;

    /// <summary>Adds a reader whose required parameters are read from now on.</summary>
    void Register(IReadPIDs reader);

    /// <summary>Removes a reader.</summary>
    void Unregister(IReadPIDs reader);

    /// <summary>Raises <see cref="NewPIDResponseArrived"/> for a value from elsewhere, such as a data log played back.</summary>
    void Publish(PIDResponse response);
}

/// <summary>Gives the scan tool the folder where it keeps its files.</summary>
public interface IScanToolConfigurationProvider
{
    /// <summary>Gets the app's data folder.</summary>
    string ApplicationDataDirectory { get; }
}
