/*
 * Constants holding English texts for the setup assistant and adapter connection screens, named as
 * keys. LocalizationKeys and OBDFusionStrings are partial, so these merge with the members of the
 * other LocalizationKeys file into one class. Because each value is const, it is copied into
 * compiled callers, so editing one needs those callers rebuilt.
 */
namespace OCTech.Resources.Constants;

public static partial class LocalizationKeys
{
    public static partial class OBDFusionStrings
    {
        /// <summary>
        /// Page titles for three screens.
        /// </summary>
        public const string PAGE_TITLE_SETUP_ASSISTANT = "Setup Assistant";
        public const string PAGE_TITLE_MEASUREMENTS = "Measurements";
        public const string PAGE_TITLE_ADAPTER_CONNECTION = "Adapter Connection";
        /// <summary>
        /// Choices for the measurement system; the texts equal the UnitSystem names Metric and
        /// Imperial.
        /// </summary>
        public const string KEY_SETUP_ASSISTANT_MEASUREMENT_SYSTEM_METRIC = "Metric";
        public const string KEY_SETUP_ASSISTANT_MEASUREMENT_SYSTEM_IMPERIAL = "Imperial";
        public const string KEY_SETUP_ASSISTANT_CONTACT_SUPPORT_PAGE_TITLE = "Need help with your adapter?";
        public const string KEY_SETUP_MODE_CONNECTION_TYPE = "Connection";
        /// <summary>
        /// One text for each connection mode offered under KEY_SETUP_MODE_CONNECTION_TYPE.
        /// </summary>
        public const string KEY_SETUP_MODE_CONNECTION_TYPE_ONLINE = "Connect to my vehicle";
        public const string KEY_SETUP_MODE_CONNECTION_TYPE_SIMULATE = "Simulate a vehicle";
        public const string KEY_SETUP_MODE_CONNECTION_TYPE_IMPORT = "Import data";
        public const string KEY_SETUP_MODE_CONNECTION_TYPE_EXTERNAL = "Enter the connection details";
        public const string KEY_ADAPTER_CONNECTION_NOT_WIRELESS = "Wired adapter";
        public const string KEY_ADAPTER_CONNECTION_IS_WIRELESS = "Wireless adapter";
        /// <summary>
        /// Texts for the adapter link types.
        /// </summary>
        public const string KEY_ADAPTER_CONNECTION_TYPE_BT = "Bluetooth";
        public const string KEY_ADAPTER_CONNECTION_TYPE_BLE = "Bluetooth LE";
        public const string KEY_ADAPTER_CONNECTION_TYPE_ELM327 = "ELM327 Wi-Fi";
        public const string KEY_ADAPTER_CONNECTION_TYPE_OBDLINK = "OBDLink";
        public const string KEY_ADAPTER_CONNECTION_INSTRUCTION_HEADER = "Instruction";
        public const string KEY_ADAPTER_CONNECTION_INSTRUCTION_BODY = "Details";
        /// <summary>
        /// A pair of outcome texts: one for when the adapter answers, one for when it fails.
        /// </summary>
        public const string KEY_ADAPTER_CONNECTION_INSTRUCTION_OK = "Adapter answered";
        public const string KEY_ADAPTER_CONNECTION_INSTRUCTION_ERROR = "Adapter failed";
        /// <summary>
        /// Texts for the current adapter and its address, the adapters found, the selected adapter
        /// and the adapter model.
        /// </summary>
        public const string KEY_SETTING_CURRENT_BT_DEVICE = "Current adapter";
        public const string KEY_SETTING_CURRENT_BT_DEVICE_MAC = "Adapter address";
        public const string KEY_SETTING_CURRENT_BT_DEVICES = "Adapters found";
        public const string KEY_SETTING_SELECTED_BT_DEVICE = "Selected adapter";
        public const string KEY_SETTING_OBD2_ADAPTER_MODEL = "Adapter model";
        public const string KEY_CONNECTION_CHANGE_ENGINE_TYPE = "Engine type";
        public const string KEY_ADAPTER_CONNECTION_IS_SPANISH = "Spanish OEM";
        public const string KEY_ADAPTER_CONNECTION_NEED_MORE_INFO = "I need more information";
        public const string KEY_ADAPTER_CONNECTION_TEST = "Test Connection";

        public static partial class PageHelps
        {
            /// <summary>
            /// PageHelps holds longer help sentences rather than short labels.
            /// </summary>
            public const string PAGE_SETUP_ASSISTANT_CONNECTION = "Choose what to connect to and how, then test the connection.";
        }
    }
}
