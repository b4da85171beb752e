/*
 * More English texts for protocol, connection, logging, trouble code and performance settings,
 * merged through the partial classes into the same OBDFusionStrings as the setup texts.
 */
namespace OCTech.Resources.Constants;

public static partial class LocalizationKeys
{
    public static partial class OBDFusionStrings
    {
        public const string KEY_OBD2_PROTOCOL_LIST_ALL = "Available OBD2 Protocols";
        public const string KEY_OBD2_PROTOCOL = "Current OBD2 Protocol";
        public const string KEY_SCAN_BT_DEVICES = "Bluetooth connection retries";
        public const string KEY_ADAPTER_CONNECTION_ADVANCED_HEADER = "Adapter connection";
        public const string KEY_ADAPTER_CONECTION_FETCH_CONNECT = "Fetch vehicle data on connect";
        public const string KEY_ADAPTER_CONECTION_GENERATE_PDF_REPORT = "Generate PDF report";
        public const string KEY_BACKUP_AVAILABLE = "Save records";
        public const string KEY_MEMORY_MANAGEMENT_USE_LESS_MEMORY = "Use less memory";
        /// <summary>
        /// A pair of settings: one reads trouble codes on connect, the other notifies about them.
        /// </summary>
        public const string KEY_DTC_SCAN_ON_CONNECT = "Read trouble codes on connect";
        public const string KEY_DTC_DISPLAY_ON_CONNECT = "Notify trouble codes on connect";
        public const string KEY_DTC_READ_RETRIES = "Trouble code read retries";
        /// <summary>
        /// The unit and the accepted range exist here only inside the display texts.
        /// </summary>
        public const string KEY_ADAPTER_CONNECTION_ADVANCED_RESPONSE_TIMEOUT = "ECU response timeout (ms)";
        public const string KEY_ADAPTER_CONNECTION_ELM_ADAPTIVE_TIMING = "ELM adaptive timing (0-2)";
        public const string KEY_ADVANCED_PAGE_SECTION_PERFORMANCE = "Performance";
        public const string KEY_ECU_AUTO_POLL_CACHE_ENABLED = "Cache automatic polling";
        public const string KEY_TRIP_MONITOR_SKIP_FOR_MIL = "Skip monitors while the MIL is on";

        public static partial class PageHelps
        {
            /// <summary>
            /// States the 4 to 1020 ms range only as text.
            /// </summary>
            public const string PAGE_SETTING_OBD2_ECU_RESPONSE_TIMEOUT = "How long the adapter waits for the vehicle's answer, 4 to 1020 ms.";
        }
    }
}
