using OCTech.OBD2.Primitives;

namespace OCTech.OBD2.Enhanced;

/// <summary>A manufacturer-specific (enhanced) diagnostic session on one vehicle: where its configuration lives and the link it talks over.</summary>
/// <param name="vehiclePath">The folder of the vehicle's files.</param>
/// <param name="scanTool">The connected scan tool.</param>
public sealed class EnhancedDiagnostic(string vehiclePath, ScanTool scanTool)
{
    /// <summary>Gets the folder of the vehicle's files.</summary>
    public string VehiclePath { get; } = vehiclePath;

    /// <summary>Gets the link for requests to single control units.</summary>
    public EnhancedAdapterCommunication AdapterCommunication { get; } = new(scanTool);
}

/// <summary>Sends requests to one control unit at a time (physical addressing, e.g. mode 22 on header 7E0).</summary>
/// <param name="scanTool">The connected scan tool.</param>
public sealed class EnhancedAdapterCommunication(ScanTool scanTool)
{
    /// <summary>Gets whether the session is open.</summary>
    public bool IsOpen { get; private set; } = true;

    /// <summary>Sends a request to the control unit with the given header and returns its answers.</summary>
    /// <exception cref="InvalidOperationException">The session was closed.</exception>
    public Task<IReadOnlyList<EcuMessage>> SendAsync(string header, byte[] request, CancellationToken cancellationToken = default) =>
        IsOpen ? scanTool.RequestAsync(request, header, cancellationToken) : throw new InvalidOperationException("The enhanced diagnostic session is closed.");

    /// <summary>Ends the session; the next broadcast request restores the functional header.</summary>
    public void OnDisconnect() => IsOpen = false;
}
