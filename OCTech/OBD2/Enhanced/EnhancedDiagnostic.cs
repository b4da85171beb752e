using OCTech.OBD2.Primitives;

namespace OCTech.OBD2.Enhanced;

/// <summary>A manufacturer-specific (enhanced) diagnostic session on one vehicle: where its configuration lives and the link it talks over.</summary>
/// <param name="vehiclePath">The folder of the vehicle's files.</param>
/// <param name="scanTool">The connected scan tool.</param>
public sealed class EnhancedDiagnostic(string vehiclePath, ScanTool scanTool)
{
    public string VehiclePath { get; } = vehiclePath;

    public EnhancedAdapterCommunication AdapterCommunication { get; } = new(scanTool);
}

/// <summary>Sends requests to one control unit at a time (physical addressing, e.g. mode 22 on header 7E0).</summary>
/// <param name="scanTool">The connected scan tool.</param>
public sealed class EnhancedAdapterCommunication(ScanTool scanTool)
{
    public bool IsOpen { get; private set; } = true;

    public Task<IReadOnlyList<EcuMessage>> SendAsync(string header, byte[] request, CancellationToken cancellationToken = default) =>
        IsOpen ? scanTool.RequestAsync(request, header, cancellationToken) : throw new InvalidOperationException("The enhanced diagnostic session is closed.");

    public void OnDisconnect() => IsOpen = false;
}
