using OCTech.OBD2.Adapters;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Primitives;

namespace OCTech.OBD2.Interfaces;

/// <summary>The way to the vehicle's control units: an ELM327 adapter, or the simulated vehicle.</summary>
public interface IObdTransport : IDisposable
{
    /// <summary>Starts the adapter and finds the vehicle's protocol.</summary>
    /// <param name="settings">The connection settings.</param>
    /// <param name="progress">Receives user-readable steps.</param>
    /// <exception cref="Exceptions.ObdConnectionException">The adapter or the vehicle does not answer.</exception>
    Task<AdapterConnectionState> OpenAsync(ScanToolSettings settings, IProgress<string>? progress, CancellationToken cancellationToken);

    /// <summary>Sends one OBD request and returns every control unit's answer (none when no unit answers).</summary>
    /// <param name="request">The request bytes: service, then PID bytes.</param>
    /// <param name="header">The CAN header to send to (e.g. "7E0"), or null for the functional address.</param>
    /// <exception cref="Exceptions.ObdConnectionException">The link broke.</exception>
    /// <exception cref="Exceptions.ObdResponseException">The adapter reported an error.</exception>
    Task<IReadOnlyList<EcuMessage>> RequestAsync(byte[] request, string? header, CancellationToken cancellationToken);
}
