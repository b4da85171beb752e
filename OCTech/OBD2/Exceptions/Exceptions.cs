/*
 * Exception types for OBD failures. Connection failures carry a ConnectionFailure reason, response
 * failures keep the adapter's reply text, and NotConnectedException marks calls made before a
 * transport exists.
 */
namespace OCTech.OBD2.Exceptions;

public enum ConnectionFailure
{
    AdapterNotFound,
    AdapterNotResponding,
    VehicleNotResponding,
    ConnectionLost,
}

public sealed class ObdConnectionException(ConnectionFailure reason, string message, Exception? inner = null) : Exception(message, inner)
{
    public ConnectionFailure Reason { get; } = reason;
}

public sealed class ObdResponseException(string request, string response) : Exception($"The adapter answered \"{response}\" to {request}.")
{
    public string Response { get; } = response;
}

public sealed class NotConnectedException() : InvalidOperationException("Not connected to a vehicle. Connect to the OBD-II adapter first.");
