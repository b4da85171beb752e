
/*
 * Pairs a vehicle path with an adapter-communication wrapper built from the same ScanTool; the
 * wrapper reports open until OnDisconnect closes it.
 */
namespace OCTech.OBD2.Enhanced;

public sealed class EnhancedDiagnostic(string vehiclePath, ScanTool scanTool)
{
    public string VehiclePath { get; } = vehiclePath;

    public EnhancedAdapterCommunication AdapterCommunication { get; } = new(scanTool);
}

public sealed class EnhancedAdapterCommunication(ScanTool scanTool)
{
    public bool IsOpen { get; private set; } = true;

    public void OnDisconnect() => IsOpen = false;
}
