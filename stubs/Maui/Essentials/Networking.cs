// Stand-in for Microsoft.Maui.Networking connectivity: Internet access over Wi-Fi until a test changes it.
using Microsoft.Maui.ApplicationModel;

namespace Microsoft.Maui.Networking;

public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

public enum ConnectionProfile { Unknown, Bluetooth, Cellular, Ethernet, WiFi }

public class ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles) : EventArgs
{
    public NetworkAccess NetworkAccess { get; } = access;
    public IEnumerable<ConnectionProfile> ConnectionProfiles { get; } = connectionProfiles;
}

public interface IConnectivity
{
    IEnumerable<ConnectionProfile> ConnectionProfiles { get; }
    NetworkAccess NetworkAccess { get; }
    event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
}

public static class Connectivity
{
    static readonly ConnectivityImplementation Implementation = new();

    public static IConnectivity Current => Implementation;

    /// <summary>
    /// A test hook that MAUI's Connectivity lacks; setting the same access and the same profiles in
    /// the same order raises no ConnectivityChanged.
    /// </summary>
    public static void SetStandInNetwork(NetworkAccess access, params ConnectionProfile[] profiles)
    {
        if (access == Implementation.NetworkAccess && profiles.SequenceEqual(Implementation.ConnectionProfiles))
        {
            return;
        }

        Implementation.NetworkAccess = access;
        Implementation.ConnectionProfiles = profiles;
        StandIn.Post(() => Implementation.Raise(new ConnectivityChangedEventArgs(access, profiles)));
    }

    sealed class ConnectivityImplementation : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; set; } = [ConnectionProfile.WiFi];
        public NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
        public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

        public void Raise(ConnectivityChangedEventArgs e) => ConnectivityChanged?.Invoke(this, e);
    }
}
