namespace OCTech.Mvvm.Core.Resources;

/// <summary>
/// The texts the page builders show, by localization key.
/// </summary>
public sealed partial class DefaultBindings
{
    /// <summary>Gets the bindings of the app.</summary>
    public static DefaultBindings Current { get; } = new();

    /// <summary>Gets the English texts by key.</summary>
    public Dictionary<string, string> Language { get; } = new()
    {
        ["KEY_OBD2_PROTOCOL_LIST_ALL"] = "Available OBD2 Protocols",
        ["KEY_OBD2_PROTOCOL"] = "Current OBD2 Protocol",
        ["KEY_SCAN_BT_DEVICES"] = "Bluetooth connection retries",
        ["KEY_ADAPTER_CONNECTION_ADVANCED_HEADER"] = "Adapter connection",
        ["KEY_ADAPTER_CONECTION_FETCH_CONNECT"] = "Fetch vehicle data on connect",
        ["KEY_ADAPTER_CONECTION_GENERATE_PDF_REPORT"] = "Generate PDF report",
        ["KEY_BACKUP_AVAILABLE"] = "Save records",
        ["KEY_MEMORY_MANAGEMENT_USE_LESS_MEMORY"] = "Use less memory",
        ["KEY_DTC_SCAN_ON_CONNECT"] = "Read trouble codes on connect",
        ["KEY_DTC_DISPLAY_ON_CONNECT"] = "Notify trouble codes on connect",
        ["KEY_DTC_READ_RETRIES"] = "Trouble code read retries",
        ["KEY_ADAPTER_CONNECTION_ADVANCED_RESPONSE_TIMEOUT"] = "ECU response timeout (ms)",
        ["KEY_ADAPTER_CONNECTION_ELM_ADAPTIVE_TIMING"] = "ELM adaptive timing (0-2)",
        ["KEY_ADVANCED_PAGE_SECTION_PERFORMANCE"] = "Performance",
        ["KEY_ECU_AUTO_POLL_CACHE_ENABLED"] = "Cache automatic polling",
        ["KEY_TRIP_MONITOR_SKIP_FOR_MIL"] = "Skip monitors while the MIL is on",
        ["PAGE_SETTING_OBD2_ECU_RESPONSE_TIMEOUT"] = "How long the adapter waits for the vehicle's answer, 4 to 1020 ms.",
    };
}
