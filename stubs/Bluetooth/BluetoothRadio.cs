// Stand-in for the phone's Bluetooth radio (classic RFCOMM and Bluetooth LE): it finds one OBD-II adapter and links it to the ELM327 simulator over TCP.
using System.Net.Sockets;

namespace Stubs.Bluetooth;

public sealed record BluetoothDevice(string Address, string Name, bool IsLowEnergy);

public static class BluetoothRadio
{
    public static readonly BluetoothDevice ClassicAdapter = new("00:1D:A5:68:98:8B", "OBDII", false);

    public static readonly BluetoothDevice LowEnergyAdapter = new("8C3B6A2E-4F11-4C0B-9E57-0B1D2A3C4D5E", "OBDBLE", true);

    /// <summary>
    /// This is always true in this stub, whatever state the device's radio is in.
    /// </summary>
    public static bool IsEnabled => true;

    public static async Task<IReadOnlyList<BluetoothDevice>> ScanAsync(bool lowEnergy, CancellationToken cancellationToken = default)
    {
        await Task.Delay(50, cancellationToken);
        return [lowEnergy ? LowEnergyAdapter : ClassicAdapter];
    }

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
