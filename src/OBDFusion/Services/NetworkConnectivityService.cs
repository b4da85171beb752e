/*
 * Wraps MAUI's shared connectivity object, forwarding its change notifications to this service's
 * own subscribers under a lock, and reports whether current network access counts as full internet
 * access.
 */
using OCTech.AppCore.Services;
using Microsoft.Maui.Networking;

namespace OBDFusion.Services;

public sealed class NetworkConnectivityService : INetworkConnectivityService
{
    private readonly Lock eventHandlerLock = new();

    private EventHandler? _connectivityChanged;

    public event EventHandler? ConnectivityChanged
    {
        add
        {
            lock (this.eventHandlerLock)
            {
                // Detaching before attaching keeps the forwarding handler attached only once
                // however many subscribers add, so each change reaches each subscriber once.
                this.ConnectivityInstance.ConnectivityChanged -= this.ConnectivityInstanceOnConnectivityChanged;
                this._connectivityChanged += value;
                this.ConnectivityInstance.ConnectivityChanged += this.ConnectivityInstanceOnConnectivityChanged;
            }
        }

        remove
        {
            lock (this.eventHandlerLock)
            {
                this._connectivityChanged -= value;
                // When the last subscriber leaves, the forwarding handler is detached from the
                // platform source too.
                if (this._connectivityChanged is null)
                {
                    this.ConnectivityInstance.ConnectivityChanged -= this.ConnectivityInstanceOnConnectivityChanged;
                }
            }
        }
    }

    private IConnectivity ConnectivityInstance { get; } = Microsoft.Maui.Networking.Connectivity.Current;

    /// <summary>
    /// Only NetworkAccess.Internet yields true; local, constrained or no access all report false.
    /// </summary>
    public bool HasInternetAccess => this.ConnectivityInstance.NetworkAccess == NetworkAccess.Internet;

    private void ConnectivityInstanceOnConnectivityChanged(object? sender, ConnectivityChangedEventArgs e) => this._connectivityChanged?.Invoke(sender, e);
}
