using OCTech.OBD2.CommunicationStrategies;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;
using OCTech.OBD2.Communications.Drivers.WiFi;

namespace OCTech.OBD2.Communications;

/// <summary>How the phone reaches the OBD-II adapter.</summary>
public enum ConnectionType
{
    /// <summary>TCP to the adapter's Wi-Fi access point (<see cref="ScanToolSettings.Host"/>:<see cref="ScanToolSettings.Port"/>).</summary>
    WiFi,
    /// <summary>Classic Bluetooth (serial port profile).</summary>
    Bluetooth,
    /// <summary>Bluetooth Low Energy.</summary>
    BluetoothLE,
    /// <summary>No adapter: the app's own simulated vehicle.</summary>
    Simulated,
}

/// <summary>The scan tool's connection and reading settings; the app fills it from its preferences.</summary>
public sealed class ScanToolSettings
{
    /// <summary>Gets or sets how the adapter is reached.</summary>
    public ConnectionType ConnectionType { get; set; } = ConnectionType.WiFi;

    /// <summary>Gets or sets the Wi-Fi adapter's host name or IP address.</summary>
    public string Host { get; set; } = "127.0.0.1";

    /// <summary>Gets or sets the Wi-Fi adapter's TCP port.</summary>
    public int Port { get; set; } = 35000;

    /// <summary>Gets or sets the Bluetooth device address; null takes the first adapter a scan finds.</summary>
    public string? DeviceAddress { get; set; }

    /// <summary>Gets or sets the Bluetooth device name shown to the user.</summary>
    public string? DeviceName { get; set; }

    /// <summary>Gets or sets the ELM327 protocol number (AT SP digit '0' for automatic, '1'-'C').</summary>
    public char Protocol { get; set; } = '0';

    /// <summary>Gets or sets how long to wait for the link to the adapter to open, in milliseconds.</summary>
    public int ConnectTimeoutMs { get; set; } = 5000;

    /// <summary>Gets or sets how long the adapter waits for the vehicle's answer (AT ST, in 4 ms steps), in milliseconds.</summary>
    public int EcuResponseTimeoutMs { get; set; } = 200;

    /// <summary>Gets or sets how long to wait for the adapter to finish a command, in milliseconds.</summary>
    public int AdapterTimeoutMs { get; set; } = 5000;

    /// <summary>Gets or sets the ELM327 adaptive timing mode (AT AT0-2).</summary>
    public int AdaptiveTiming { get; set; } = 1;

    /// <summary>Gets or sets how many more times to try opening the link after a failure.</summary>
    public int ConnectionRetries { get; set; } = 1;

    /// <summary>Gets or sets how many more times to try reading trouble codes after a failure.</summary>
    public int DtcReadRetries { get; set; } = 1;

    /// <summary>Gets or sets whether to read trouble codes right after connecting.</summary>
    public bool ReadTroubleCodesOnConnect { get; set; }

    /// <summary>Gets or sets how live values are requested.</summary>
    public PollingStrategy PollingStrategy { get; set; } = PollingStrategy.Standard;

    /// <summary>Gets or sets the shortest time between two rounds of live values, in milliseconds.</summary>
    public int MonitorIntervalMs { get; set; } = 100;
}

/// <summary>An open link to an adapter: a byte stream and a description for the user.</summary>
public interface ICommunicationInterface : IDisposable
{
    /// <summary>Gets a description such as "Wi-Fi 127.0.0.1:35000".</summary>
    string Description { get; }

    /// <summary>Gets the stream to the adapter.</summary>
    Stream Stream { get; }
}

/// <summary>Opens links to adapters.</summary>
public interface ICommunicationInterfaceFactory
{
    /// <summary>Opens a link as the settings say.</summary>
    /// <exception cref="Exceptions.ObdConnectionException">No adapter answers.</exception>
    Task<ICommunicationInterface> OpenAsync(ScanToolSettings settings, CancellationToken cancellationToken);
}

/// <summary>Opens Wi-Fi (TCP) and Bluetooth links through the platform drivers.</summary>
public sealed class CommunicationInterfaceFactory : ICommunicationInterfaceFactory
{
    /// <inheritdoc />
    public async Task<ICommunicationInterface> OpenAsync(ScanToolSettings settings, CancellationToken cancellationToken) => settings.ConnectionType switch
    {
        ConnectionType.WiFi => await WiFiInterface.OpenAsync(settings.Host, settings.Port, settings.ConnectTimeoutMs, cancellationToken),
        ConnectionType.Bluetooth or ConnectionType.BluetoothLE =>
            await BluetoothLEInterface.OpenAsync(settings.DeviceAddress, settings.ConnectionType == ConnectionType.BluetoothLE, settings.ConnectTimeoutMs, cancellationToken),
        _ => throw new NotSupportedException($"{settings.ConnectionType} needs no link."),
    };
}

/// <summary>A link over an already open stream.</summary>
/// <param name="description">What the link is, for the user.</param>
/// <param name="stream">The stream to the adapter.</param>
public class StreamInterface(string description, Stream stream) : ICommunicationInterface
{
    /// <inheritdoc />
    public string Description { get; } = description;

    /// <inheritdoc />
    public Stream Stream { get; } = stream;

    /// <inheritdoc />
    public void Dispose() => Stream.Dispose();
}
