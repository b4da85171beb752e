namespace OCTech.OBD2.Exceptions;

/// <summary>Why a connection failed or ended.</summary>
public enum ConnectionFailure
{
    AdapterNotFound,
    AdapterNotResponding,
    VehicleNotResponding,
    ConnectionLost,
}

/// <summary>A connection to the adapter or the vehicle failed or broke; <see cref="Exception.Message"/> is written for the user.</summary>
/// <param name="reason">Why it failed.</param>
/// <param name="message">What happened and what to check, for the user.</param>
/// <param name="inner">The underlying error, if any.</param>
public sealed class ObdConnectionException(ConnectionFailure reason, string message, Exception? inner = null) : Exception(message, inner)
{
    public ConnectionFailure Reason { get; } = reason;
}

/// <summary>The adapter reported an error for one request (e.g. "CAN ERROR", "BUFFER FULL", "?"); the connection itself stays up.</summary>
/// <param name="request">The request that failed.</param>
/// <param name="response">What the adapter answered.</param>
public sealed class ObdResponseException(string request, string response) : Exception($"The adapter answered \"{response}\" to {request}.")
{
    public string Response { get; } = response;
}

/// <summary>An operation needs a connection to the vehicle and there is none.</summary>
public sealed class NotConnectedException() : InvalidOperationException("Not connected to a vehicle. Connect to the OBD-II adapter first.");
