/*
 * Connection-lifecycle types for an adapter: ConnectionState values and event argument classes,
 * plus AdapterConnection, which keeps the current state and exposes before-connecting, connected
 * and state-changed events raised through internal methods. A record describes an open adapter
 * link.
 */
using OCTech.OBD2.Communications;
using OCTech.OBD2.Protocol;
using OCTech.OBD2.Security;

namespace OCTech.OBD2.Adapters;

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
}

public sealed class BeforeConnectingEventArgs(ConnectionType connectionType) : EventArgs
{
    public ConnectionType ConnectionType { get; } = connectionType;
}

public sealed class IsConnectedEventArgs(bool isConnected, Exception? error = null) : EventArgs
{
    public bool IsConnected { get; } = isConnected;

    public Exception? Error { get; } = error;
}

public sealed class ConnectionStateChangedEventArgs(ConnectionState oldState, ConnectionState newState) : EventArgs
{

    public ConnectionState NewState { get; } = newState;
}

public sealed class AdapterConnection
{
    public ConnectionState ConnectionState { get; private set; }

    public event EventHandler<BeforeConnectingEventArgs>? OnBeforeConnecting;

    public event EventHandler<IsConnectedEventArgs>? OnIsConnected;

    public event EventHandler<ConnectionStateChangedEventArgs>? OnConnectionStateChanged;

    internal void BeforeConnecting(ConnectionType type) => OnBeforeConnecting?.Invoke(this, new(type));

    internal void IsConnected(bool connected, Exception? error) => OnIsConnected?.Invoke(this, new(connected, error));

    /// <summary>
    /// Raises OnConnectionStateChanged only on a real change, so setting the current state again
    /// fires nothing. The property is updated before handlers run, so they read the new value.
    /// </summary>
    internal void SetState(ConnectionState state)
    {
        var old = ConnectionState;
        if (old == state) return;
        ConnectionState = state;
        OnConnectionStateChanged?.Invoke(this, new(old, state));
    }
}

public sealed record AdapterConnectionState(ObdProtocol Protocol, AdapterIdentity Adapter, string? BatteryVoltage, string Link, bool IsSimulated);
