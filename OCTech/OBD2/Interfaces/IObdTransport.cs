/*
 * Link contract BasicScanTool talks through. OpenAsync connects and reports the adapter state, and
 * RequestAsync sends one request and returns the ECU messages received.
 */
using OCTech.OBD2.Adapters;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Primitives;

namespace OCTech.OBD2.Interfaces;

public interface IObdTransport : IDisposable
{
    Task<AdapterConnectionState> OpenAsync(ScanToolSettings settings, IProgress<string>? progress, CancellationToken cancellationToken);

    Task<IReadOnlyList<EcuMessage>> RequestAsync(byte[] request, string? header, CancellationToken cancellationToken);
}
