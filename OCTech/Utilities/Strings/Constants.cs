/*
 * User-facing text for Bluetooth permission errors and a keyboard-hiding error, paired with
 * payload strings that tell the user which system settings to change on each platform.
 */
namespace OCTech.Utilities.Strings;

public static class Constants
{
    public static class Errors
    {
        public const string ERR_BLUETOOTH_PERMISSION_IOS = "OBD Fusion is not allowed to use Bluetooth.";
        public const string ERR_BLUETOOTH_PERMISSION_ANDROID = "OBD Fusion is not allowed to find nearby devices.";
        public const string ERR_IOS_MAUI_SDK_BUG = "The keyboard could not be hidden.";
    }

    public static class Payloads
    {
        public const string BLUETOOTH_PERMISSION_IOS = "Open Settings > Privacy & Security > Bluetooth and turn on OBD Fusion.";
        public const string BLUETOOTH_PERMISSION_ANDROID = "Open Settings > Apps > OBD Fusion > Permissions and allow Nearby devices.";
    }
}
