/*
 * Manages the connection to either a serial/network ELM327 adapter or a simulated vehicle.
 * ConnectAsync performs the startup reads and publishes state, status, progress and results. It
 * opens the link with retries, opens the transport, assigns it to Transport, reads the supported
 * PIDs and the VIN, and optionally reads trouble codes. Only after that does it report Connected.
 * Any failure runs TearDown and rethrows, and exceptions that are not connection or cancellation
 * exceptions are wrapped as AdapterNotResponding. TearDown is the shared shutdown path for failed
 * connects, DisconnectAsync and connection loss. SetStatus raises its event and message only when
 * something changed.
 */
using CommunityToolkit.Mvvm.Messaging;
using OCTech.OBD2.Adapters;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Exceptions;
using OCTech.OBD2.Interfaces;
using OCTech.OBD2.Primitives;
using OCTech.OBD2.Primitives.Messages;
using OCTech.OBD2.Simulations;
using OCTech.OBD2.TroubleCodes;
using OCTech.OBD2.Units;

namespace OCTech.OBD2;

public sealed class ScanTool(ScanToolSettings settings, IUnitSystemProvider unitSystemProvider, ICommunicationInterfaceFactory? communicationInterfaceFactory = null, IMessenger? messenger = null)
    : BasicScanTool(settings, unitSystemProvider, messenger)
{
    readonly ICommunicationInterfaceFactory factory = communicationInterfaceFactory ?? new CommunicationInterfaceFactory();

    public AdapterConnection Connection { get; } = new();

    public bool IsConnected => Connection.ConnectionState == ConnectionState.Connected;

    public ConnectionStatusDetails Status { get; private set; } = new(ConnectionStatus.Disconnected, null);

    public string? VehicleVIN { get; private set; }

    public string VehicleMake => Vin.GetMake(VehicleVIN);

    /// <summary>
    /// This event has no storage of its own: handlers are attached directly to Connection's event.
    /// </summary>
    public event EventHandler<ConnectionStateChangedEventArgs>? OnConnectionStateChanged
    {
        add => Connection.OnConnectionStateChanged += value;
        remove => Connection.OnConnectionStateChanged -= value;
    }

    public event EventHandler<ConnectionStatusDetailsEventArgs>? ConnectionStatusDetailsStatusChanged;

    public event EventHandler<ConnectionProgressEventArgs>? ConnectionProgressChanged;

    public event EventHandler<ConnectResultEventArgs>? ConnectResultObtained;

    public async Task ConnectAsync(CancellationToken cancellationToken = default)
    {
        // Calling this while already connecting or connected does nothing.
        if (Connection.ConnectionState is ConnectionState.Connected or ConnectionState.Connecting) return;
        Connection.BeforeConnecting(Settings.ConnectionType);
        Connection.SetState(ConnectionState.Connecting);
        SetStatus(ConnectionStatus.Connecting, "Connecting");
        var progress = new Reporter(m => ConnectionProgressChanged?.Invoke(this, new(m)));
        IObdTransport? transport = null;
        try
        {
            progress.Report(Settings.ConnectionType == ConnectionType.Simulated ? "Starting the simulated vehicle" : "Connecting to the adapter");
            transport = Settings.ConnectionType == ConnectionType.Simulated ? new SimulatedVehicle() : new Elm327Adapter(await OpenLinkAsync(cancellationToken));
            // For a real adapter, the link has already been opened with retries, so only
            // transport-level setup happens here.
            AdapterConnectionState = await transport.OpenAsync(Settings, progress, cancellationToken);
            Transport = transport;
            progress.Report("Reading the supported parameters");
            await ReadSupportedPIDsAsync(cancellationToken);
            progress.Report("Reading the vehicle identification number");
            VehicleVIN = await ReadVinAsync(cancellationToken);
            if (Settings.ReadTroubleCodesOnConnect)
            {
                progress.Report("Reading trouble codes");
                // If the trouble code read fails with ObdResponseException, the connection still
                // completes.
                try { await ReadTroubleCodesAsync(ReadCodeOptions.DefaultForRead, cancellationToken); }
                catch (ObdResponseException) { }
            }
            Connection.SetState(ConnectionState.Connected);
            SetStatus(AdapterConnectionState.IsSimulated ? ConnectionStatus.Simulated : ConnectionStatus.Connected,
                $"Connected to {VehicleMake} ({AdapterConnectionState.Protocol.Protocol}) over {AdapterConnectionState.Link}");
            Connection.IsConnected(true, null);
            ConnectResultObtained?.Invoke(this, new(true, null));
        }
        catch (Exception e)
        {
            // Connection errors and cancellation pass through unchanged. Any other exception is
            // wrapped so callers receive an ObdConnectionException.
            var error = e is ObdConnectionException or OperationCanceledException ? e
                : new ObdConnectionException(ConnectionFailure.AdapterNotResponding, $"The adapter gave an answer that cannot be understood: {e.Message}", e);
            TearDown(error.Message);
            // Disposing the local transport covers failures that happen before it is assigned to
            // Transport.
            transport?.Dispose();
            Connection.IsConnected(false, error);
            ConnectResultObtained?.Invoke(this, new(false, error));
            // A bare `throw` keeps the original stack trace when the exception was not wrapped.
            if (error == e) throw;
            throw error;
        }
    }

    public Task DisconnectAsync()
    {
        // Only a call made while already disconnected returns early. Every other state goes
        // through TearDown, which ends in Disconnected.
        if (Connection.ConnectionState == ConnectionState.Disconnected) return Task.CompletedTask;
        Connection.SetState(ConnectionState.Disconnecting);
        TearDown("Disconnected");
        return Task.CompletedTask;
    }

    protected override void OnConnectionLost(ObdConnectionException error) => TearDown(error.Message);

    async Task<ICommunicationInterface> OpenLinkAsync(CancellationToken cancellationToken)
    {
        // There are ConnectionRetries + 1 attempts in total. For example, with ConnectionRetries
        // set to 2, up to three tries are made with 500 ms waits between them. On the last attempt
        // the filter is false, so the ObdConnectionException propagates.
        for (int attempt = 0; ; attempt++)
        {
            try { return await factory.OpenAsync(Settings, cancellationToken); }
            catch (ObdConnectionException) when (attempt < Settings.ConnectionRetries) { await Task.Delay(500, cancellationToken); }
        }
    }

    void TearDown(string message)
    {
        // Transport is cleared before the old instance is disposed, so the property never points
        // at a disposed transport.
        var transport = Transport;
        Transport = null;
        transport?.Dispose();
        AdapterConnectionState = null;
        VehicleVIN = null;
        Connection.SetState(ConnectionState.Disconnected);
        SetStatus(ConnectionStatus.Disconnected, message);
    }

    void SetStatus(ConnectionStatus status, string? message)
    {
        // Repeating the same status and message raises nothing, which avoids duplicate
        // notifications.
        if (Status.ConnectionStatus == status && Status.Message == message) return;
        Status = new(status, message);
        ConnectionStatusDetailsStatusChanged?.Invoke(this, new(Status));
        Messenger?.Send(new ConnectionStatusChangedMessage(status, message));
    }

    /// <summary>
    /// Unlike Progress&lt;T&gt;, this calls the callback synchronously on the reporting thread.
    /// </summary>
    sealed class Reporter(Action<string> report) : IProgress<string>
    {
        public void Report(string value) => report(value);
    }
}
