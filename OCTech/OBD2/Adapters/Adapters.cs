using OCTech.OBD2.Communications;
using OCTech.OBD2.Protocol;
using OCTech.OBD2.Security;

namespace OCTech.OBD2.Adapters;

/// <summary>The state of the link to the adapter.</summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
}

/// <summary>Raised before a connection attempt starts.</summary>
public sealed class BeforeConnectingEventArgs(ConnectionType connectionType) : EventArgs
{
    public ConnectionType ConnectionType { get; } = connectionType;
}

/// <summary>Raised when a connection attempt ends.</summary>
public sealed class IsConnectedEventArgs(bool isConnected, Exception? error = null) : EventArgs
{
    public bool IsConnected { get; } = isConnected;

    public Exception? Error { get; } = error;
}

/// <summary>Raised when <see cref="AdapterConnection.ConnectionState"/> changes.</summary>
public sealed class ConnectionStateChangedEventArgs(ConnectionState oldState, ConnectionState newState) : EventArgs
{
    public ConnectionState OldState { get; } = oldState;

    public ConnectionState NewState { get; } = newState;
}

/// <summary>The scan tool's link to the adapter: its state and the events around connecting.</summary>
public sealed class AdapterConnection
{
    public ConnectionState ConnectionState { get; private set; }

    public event EventHandler<BeforeConnectingEventArgs>? OnBeforeConnecting;

    public event EventHandler<IsConnectedEventArgs>? OnIsConnected;

    public event EventHandler<ConnectionStateChangedEventArgs>? OnConnectionStateChanged;

    internal void BeforeConnecting(ConnectionType type) => OnBeforeConnecting?.Invoke(this, new(type));

    internal void IsConnected(bool connected, Exception? error) => OnIsConnected?.Invoke(this, new(connected, error));

    internal void SetState(ConnectionState state)
    {
        var old = ConnectionState;
        if (old == state) return;
        ConnectionState = state;
        OnConnectionStateChanged?.Invoke(this, new(old, state));
    }
}

/// <summary>What is known about the adapter and the vehicle bus once connected.</summary>
/// <param name="Protocol">The vehicle's protocol.</param>
/// <param name="Adapter">The adapter's identity.</param>
/// <param name="BatteryVoltage">The voltage at the OBD socket (ATRV), or null.</param>
/// <param name="Link">The link, e.g. "Wi-Fi 127.0.0.1:35000".</param>
/// <param name="IsSimulated">Whether this is the app's simulated vehicle.</param>
public sealed record AdapterConnectionState(ObdProtocol Protocol, AdapterIdentity Adapter, string? BatteryVoltage, string Link, bool IsSimulated);
