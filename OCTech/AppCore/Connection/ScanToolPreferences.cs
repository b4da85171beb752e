using OCTech.OBD2.CommunicationStrategies;
using OCTech.OBD2.Communications;
using OCTech.Utilities.Settings;

namespace OCTech.AppCore.Connection;

/// <summary>
/// The preference keys of the connection settings, and how they fill the scan tool's settings.
/// </summary>
public static class ScanToolPreferences
{
    /// <summary>The key of the <see cref="OBD2.Communications.ConnectionType"/>.</summary>
    public const string ConnectionType = "ConnectionType";

    /// <summary>The key of the Wi-Fi adapter's address.</summary>
    public const string WiFiAddress = "WiFiAddress";

    /// <summary>The key of the Wi-Fi adapter's port.</summary>
    public const string WiFiPort = "WiFiPort";

    /// <summary>The key of the Bluetooth adapter's address.</summary>
    public const string BluetoothDeviceId = "BluetoothDeviceId";

    /// <summary>The key of the Bluetooth adapter's name.</summary>
    public const string BluetoothDeviceName = "BluetoothDeviceName";

    /// <summary>The key of the OBD-II protocol, the ELM327 AT SP digit ('0' searches).</summary>
    public const string Protocol = "Obd2Protocol";

    /// <summary>The key of the time to open the link, in milliseconds.</summary>
    public const string ConnectTimeout = "ConnectTimeout";

    /// <summary>The key of the time the adapter waits for the vehicle, in milliseconds.</summary>
    public const string EcuResponseTimeout = "EcuResponseWaitTime";

    /// <summary>The key of the fast (multi-PID) polling switch.</summary>
    public const string UseFastPolling = "UseFastPolling";

    /// <summary>The default Wi-Fi address.</summary>
    public const string DefaultWiFiAddress = "127.0.0.1";

    /// <summary>The default Wi-Fi port.</summary>
    public const int DefaultWiFiPort = 35000;

    /// <summary>Fills the scan tool's settings from the preferences, and again whenever one of these preferences changes.</summary>
    public static void Bind(this Preferences preferences, ScanToolSettings settings)
    {
        Apply(preferences, settings);
        preferences.PreferenceChanged += (_, key) =>
        {
            if (key is ConnectionType or WiFiAddress or WiFiPort or BluetoothDeviceId or BluetoothDeviceName or Protocol or ConnectTimeout or EcuResponseTimeout or UseFastPolling)
            {
                Apply(preferences, settings);
            }
        };
    }

    static void Apply(Preferences preferences, ScanToolSettings settings)
    {
        settings.ConnectionType = preferences.Get(ConnectionType, OBD2.Communications.ConnectionType.WiFi);
        settings.Host = preferences.Get(WiFiAddress, DefaultWiFiAddress);
        settings.Port = preferences.Get(WiFiPort, DefaultWiFiPort);
        settings.DeviceAddress = preferences.Get<string?>(BluetoothDeviceId, null);
        settings.DeviceName = preferences.Get<string?>(BluetoothDeviceName, null);
        settings.Protocol = preferences.Get(Protocol, "0")[0];
        settings.ConnectTimeoutMs = preferences.Get(ConnectTimeout, 5000);
        settings.EcuResponseTimeoutMs = preferences.Get(EcuResponseTimeout, 200);
        settings.PollingStrategy = preferences.Get(UseFastPolling, false) ? PollingStrategy.Fast : PollingStrategy.Standard;
    }
}
