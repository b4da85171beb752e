namespace OCTech.Resources.Constants;

/// <summary>
/// The keys of the app's localized texts.
/// </summary>
public static partial class LocalizationKeys
{
    /// <summary>The keys of the OBD Fusion texts.</summary>
    public static partial class OBDFusionStrings
    {
        public const string KEY_OBD2_PROTOCOL_LIST_ALL = nameof(KEY_OBD2_PROTOCOL_LIST_ALL);
        public const string KEY_OBD2_PROTOCOL = nameof(KEY_OBD2_PROTOCOL);
        public const string KEY_SCAN_BT_DEVICES = nameof(KEY_SCAN_BT_DEVICES);
        public const string KEY_ADAPTER_CONNECTION_ADVANCED_HEADER = nameof(KEY_ADAPTER_CONNECTION_ADVANCED_HEADER);
        public const string KEY_ADAPTER_CONECTION_FETCH_CONNECT = nameof(KEY_ADAPTER_CONECTION_FETCH_CONNECT);
        public const string KEY_ADAPTER_CONECTION_GENERATE_PDF_REPORT = nameof(KEY_ADAPTER_CONECTION_GENERATE_PDF_REPORT);
        public const string KEY_BACKUP_AVAILABLE = nameof(KEY_BACKUP_AVAILABLE);
        public const string KEY_MEMORY_MANAGEMENT_USE_LESS_MEMORY = nameof(KEY_MEMORY_MANAGEMENT_USE_LESS_MEMORY);
        public const string KEY_DTC_SCAN_ON_CONNECT = nameof(KEY_DTC_SCAN_ON_CONNECT);
        public const string KEY_DTC_DISPLAY_ON_CONNECT = nameof(KEY_DTC_DISPLAY_ON_CONNECT);
        public const string KEY_DTC_READ_RETRIES = nameof(KEY_DTC_READ_RETRIES);
        public const string KEY_ADAPTER_CONNECTION_ADVANCED_RESPONSE_TIMEOUT = nameof(KEY_ADAPTER_CONNECTION_ADVANCED_RESPONSE_TIMEOUT);
        public const string KEY_ADAPTER_CONNECTION_ELM_ADAPTIVE_TIMING = nameof(KEY_ADAPTER_CONNECTION_ELM_ADAPTIVE_TIMING);
        public const string KEY_ADVANCED_PAGE_SECTION_PERFORMANCE = nameof(KEY_ADVANCED_PAGE_SECTION_PERFORMANCE);
        public const string KEY_ECU_AUTO_POLL_CACHE_ENABLED = nameof(KEY_ECU_AUTO_POLL_CACHE_ENABLED);
        public const string KEY_TRIP_MONITOR_SKIP_FOR_MIL = nameof(KEY_TRIP_MONITOR_SKIP_FOR_MIL);

        /// <summary>The keys of the help texts of the pages.</summary>
        public static partial class PageHelps
        {
            public const string PAGE_SETTING_OBD2_ECU_RESPONSE_TIMEOUT = nameof(PAGE_SETTING_OBD2_ECU_RESPONSE_TIMEOUT);
        }
    }
}
