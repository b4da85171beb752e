namespace OCTech.OBD2.Exceptions;

/// <summary>Why a connection failed or ended.</summary>
public enum ConnectionFailure
{
    /// <summary>Nothing answers at the configured address, port or Bluetooth device.</summary>
    AdapterNotFound,
    /// <summary>The link is open but the adapter does not answer its commands.</summary>
    AdapterNotResponding,
    /// <summary>The adapter answers but no control unit of the vehicle does.</summary>
    VehicleNotResponding,
    /// <summary>The link to the adapter broke while connected.</summary>
    ConnectionLost,
}

/// <summary>A connection to the adapter or the vehicle failed or broke; <see cref="Exception.Message"/> is written for the user.</summary>
/// <param name="reason">Why it failed.</param>
/// <param name="message">What happened and what to check, for the user.</param>
/// <param name="inner">The underlying error, if any.</param>
public sealed class ObdConnectionException(ConnectionFailure reason, string message, Exception? inner = null) : Exception(message, inner)
{
    /// <summary>Gets why the connection failed.</summary>
    public ConnectionFailure Reason { get; } = reason;
}

/// <summary>The adapter reported an error for one request (e.g. "CAN ERROR", "BUFFER FULL", "?"); the connection itself stays up.</summary>
/// <param name="request">The request that failed.</param>
/// <param name="response">What the adapter answered.</param>
public sealed class ObdResponseException(string request, string response) : Exception($"The adapter answered \"{response}\" to {request}.")
{
    /// <summary>Gets the adapter's answer.</summary>
    public string Response { get; } = response;
}

/// <summary>An operation needs a connection to the vehicle and there is none.</summary>
public sealed class NotConnectedException() : InvalidOperationException("Not connected to a vehicle. Connect to the OBD-II adapter first.");
