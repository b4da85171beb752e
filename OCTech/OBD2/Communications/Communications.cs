/*
 * Connection settings and link opening. ScanToolSettings carries the connection choice, addresses
 * and timing defaults. CommunicationInterfaceFactory turns them into an ICommunicationInterface
 * whose Stream carries adapter traffic, and StreamInterface wraps an already-open stream.
 */
using OCTech.OBD2.CommunicationStrategies;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;
using OCTech.OBD2.Communications.Drivers.WiFi;

namespace OCTech.OBD2.Communications;

public enum ConnectionType
{
    WiFi,
    Bluetooth,
    BluetoothLE,
    Simulated,
}

public sealed class ScanToolSettings
{
    public ConnectionType ConnectionType { get; set; } = ConnectionType.WiFi;

    public string Host { get; set; } = "127.0.0.1";

    public int Port { get; set; } = 35000;

    public string? DeviceAddress { get; set; }

    public string? DeviceName { get; set; }

    public char Protocol { get; set; } = '0';

    public int ConnectTimeoutMs { get; set; } = 5000;

    public int EcuResponseTimeoutMs { get; set; } = 200;

    public int AdapterTimeoutMs { get; set; } = 5000;

    public int AdaptiveTiming { get; set; } = 1;

    public int ConnectionRetries { get; set; } = 1;

    /// <summary>
    /// Extra attempts BasicScanTool.ReadTroubleCodesAsync makes per service after an
    /// ObdResponseException; 1 means up to two tries.
    /// </summary>
    public int DtcReadRetries { get; set; } = 1;

    public bool ReadTroubleCodesOnConnect { get; set; }

    /// <summary>
    /// Fast batches PIDs only when the protocol is CAN.
    /// </summary>
    public PollingStrategy PollingStrategy { get; set; } = PollingStrategy.Standard;

    public int MonitorIntervalMs { get; set; } = 100;
}

public interface ICommunicationInterface : IDisposable
{
    string Description { get; }

    Stream Stream { get; }
}

public interface ICommunicationInterfaceFactory
{
    Task<ICommunicationInterface> OpenAsync(ScanToolSettings settings, CancellationToken cancellationToken);
}

public sealed class CommunicationInterfaceFactory : ICommunicationInterfaceFactory
{
    /// <summary>
    /// Classic Bluetooth and BLE both open through BluetoothLEInterface, with the flag set only for
    /// BLE; Simulated and any other type throw NotSupportedException.
    /// </summary>
    public async Task<ICommunicationInterface> OpenAsync(ScanToolSettings settings, CancellationToken cancellationToken) => settings.ConnectionType switch
    {
        ConnectionType.WiFi => await WiFiInterface.OpenAsync(settings.Host, settings.Port, settings.ConnectTimeoutMs, cancellationToken),
        ConnectionType.Bluetooth or ConnectionType.BluetoothLE =>
            await BluetoothLEInterface.OpenAsync(settings.DeviceAddress, settings.ConnectionType == ConnectionType.BluetoothLE, settings.ConnectTimeoutMs, cancellationToken),
        _ => throw new NotSupportedException($"{settings.ConnectionType} needs no link."),
    };
}

public class StreamInterface(string description, Stream stream) : ICommunicationInterface
{
    public string Description { get; } = description;

    public Stream Stream { get; } = stream;

    /// <summary>
    /// Disposing the wrapper disposes the wrapped stream, so the interface owns it.
    /// </summary>
    public void Dispose() => Stream.Dispose();
}
