/*
 * Maps stored preferences onto a ScanToolSettings object. Bind applies them once, then re-applies
 * the whole set whenever one of the nine listed keys changes.
 */
using OCTech.OBD2.CommunicationStrategies;
using OCTech.OBD2.Communications;
using OCTech.Utilities.Settings;

namespace OCTech.AppCore.Connection;

public static class ScanToolPreferences
{
    /// <summary>
    /// These strings are the stored preference keys, and some differ from the constant names, e.g.
    /// Protocol is stored as "Obd2Protocol".
    /// </summary>
    public const string ConnectionType = "ConnectionType";
    public const string WiFiAddress = "WiFiAddress";
    public const string WiFiPort = "WiFiPort";
    public const string BluetoothDeviceId = "BluetoothDeviceId";
    public const string BluetoothDeviceName = "BluetoothDeviceName";
    public const string Protocol = "Obd2Protocol";
    public const string ConnectTimeout = "ConnectTimeout";
    public const string EcuResponseTimeout = "EcuResponseWaitTime";
    public const string UseFastPolling = "UseFastPolling";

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

    public static void Apply(Preferences preferences, ScanToolSettings settings)
    {
        settings.ConnectionType = preferences.Get(ConnectionType, OBD2.Communications.ConnectionType.WiFi);
        settings.Host = preferences.Get(WiFiAddress, "127.0.0.1");
        settings.Port = preferences.Get(WiFiPort, 35000);
        settings.DeviceAddress = preferences.Get<string?>(BluetoothDeviceId, null);
        settings.DeviceName = preferences.Get<string?>(BluetoothDeviceName, null);
        // Only the first character of the stored text is used, e.g. "6" gives '6', so the stored
        // value must not be empty.
        settings.Protocol = preferences.Get(Protocol, "0")[0];
        settings.ConnectTimeoutMs = preferences.Get(ConnectTimeout, 5000);
        settings.EcuResponseTimeoutMs = preferences.Get(EcuResponseTimeout, 200);
        settings.PollingStrategy = preferences.Get(UseFastPolling, false) ? PollingStrategy.Fast : PollingStrategy.Standard;
    }
}
