// Stand-in for the phone's Bluetooth radio (classic RFCOMM and Bluetooth LE): it finds one OBD-II adapter and links it to the ELM327 simulator over TCP.
using System.Net.Sockets;

namespace Stubs.Bluetooth;

/// <summary>A Bluetooth device that a scan found.</summary>
/// <param name="Address">The device address (MAC for classic, identifier for LE).</param>
/// <param name="Name">The advertised name.</param>
/// <param name="IsLowEnergy">Whether the device was found by a Bluetooth LE scan.</param>
public sealed record BluetoothDevice(string Address, string Name, bool IsLowEnergy);

/// <summary>The Bluetooth radio: scans for adapters and opens a serial link to one. The link reaches the simulator at <c>ELM327_SIMULATOR</c> (host:port, default 127.0.0.1:35000).</summary>
public static class BluetoothRadio
{
    /// <summary>The device a classic scan finds.</summary>
    public static readonly BluetoothDevice ClassicAdapter = new("00:1D:A5:68:98:8B", "OBDII", false);

    /// <summary>The device a Bluetooth LE scan finds.</summary>
    public static readonly BluetoothDevice LowEnergyAdapter = new("8C3B6A2E-4F11-4C0B-9E57-0B1D2A3C4D5E", "OBDBLE", true);

    /// <summary>Gets whether the radio is switched on.</summary>
    public static bool IsEnabled => true;

    /// <summary>Scans for nearby adapters.</summary>
    public static async Task<IReadOnlyList<BluetoothDevice>> ScanAsync(bool lowEnergy, CancellationToken cancellationToken = default)
    {
        await Task.Delay(50, cancellationToken);
        return [lowEnergy ? LowEnergyAdapter : ClassicAdapter];
    }

    /// <summary>Connects to a device found by a scan and returns its serial stream.</summary>
    /// <exception cref="IOException">The device is out of range or does not answer.</exception>
    public static async Task<Stream> ConnectAsync(string address, CancellationToken cancellationToken = default)
    {
        if (!string.Equals(address, ClassicAdapter.Address, StringComparison.OrdinalIgnoreCase) && !string.Equals(address, LowEnergyAdapter.Address, StringComparison.OrdinalIgnoreCase))
            throw new IOException($"The Bluetooth device {address} is not in range.");
        string target = Environment.GetEnvironmentVariable("ELM327_SIMULATOR") is { Length: > 0 } v ? v : "127.0.0.1:35000";
        int colon = target.LastIndexOf(':');
        var client = new TcpClient();
        try
        {
            await client.ConnectAsync(target[..colon], int.Parse(target[(colon + 1)..]), cancellationToken);
            return client.GetStream();
        }
        catch (SocketException e)
        {
            client.Dispose();
            throw new IOException($"The Bluetooth device {address} does not answer.", e);
        }
    }
}
