/*
 * Fixed English titles of common pages. Being constants, they are the same in every culture and
 * are copied into the code that uses them.
 */
namespace OBDFusion.Resources.Localization;

/// <summary>
/// The titles of the common pages.
/// </summary>
public static class Localization
{
    public const string BluetoothLE_DeviceSelector = "Bluetooth LE Devices";
    public const string ColorPicker = "Color Picker";
    public const string ContactSupportWithImages = "Contact Support";
    public const string EnhancedMode = "Enhanced Features";
    public const string EnhancedNetwork = "Enhanced Networks";
    public const string SelectOBDNetwork = "Select a Network";
}
