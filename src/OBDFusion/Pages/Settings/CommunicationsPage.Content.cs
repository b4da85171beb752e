/*
 * Builds the communications settings page as four groups: connection type, Wi-Fi address and port,
 * the Bluetooth LE adapter, and fast polling. Each preference reads its current value through a
 * getter that gives a default when nothing is stored, and writes through a setter to the same
 * preferences store kept in a field. The Wi-Fi address must pass an IPv4 check and the port must
 * lie in 1 to 65535. The fast polling switch sends its new value to BeginConfigureFastPolling
 * rather than storing it directly.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.OBD2.Communications;
using OCTech.AppCore.Connection;
using Preferences = OCTech.Utilities.Settings.Preferences;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// The communications settings: how the adapter is reached, the Wi-Fi adapter's address and port, the Bluetooth LE adapter, and fast polling.
/// </summary>
public sealed partial class CommunicationsPage
{
    private readonly Preferences preferences;
    /// <summary>
    /// The key under which the fast polling flag is stored, read by the switch's getter.
    /// </summary>
    private readonly string useFastPolling = ScanToolPreferences.UseFastPolling;

    public CommunicationsPage(Preferences preferences, IErrorService errorService)
    {
        this.preferences = preferences;
        SetContent(new PreferencePage("Communications")
        {
            { "Connection", new EnumPreference<ConnectionType>("Connection type", () => preferences.Get(ScanToolPreferences.ConnectionType, ConnectionType.WiFi), v => preferences.Set(ScanToolPreferences.ConnectionType, v)) },
            {
                "Wi-Fi", new StringPreference("Address", () => preferences.Get(ScanToolPreferences.WiFiAddress, "127.0.0.1"), v => preferences.Set(ScanToolPreferences.WiFiAddress, v)) { Validation = new IPAddressV4PreferenceValidation() },
                new IntPreference("Port", () => preferences.Get(ScanToolPreferences.WiFiPort, 35000), v => preferences.Set(ScanToolPreferences.WiFiPort, v)) { Validation = new IntPreferenceValidation { MinimumValue = 1, MaximumValue = 65535 } }
            },
            { "Bluetooth LE", new BluetoothLEDevicePreference(preferences, App.Services!.GetService<IDialogService>(), errorService) },
            { "Polling", new BooleanPreference("Fast polling", () => preferences.Get(useFastPolling, false), BeginConfigureFastPolling) },
        });
    }

    /// <summary>
    /// Stores a boolean under the given key in the same store the getters read.
    /// </summary>
    private void Configure(string key, bool value) => preferences.Set(key, value);
}
