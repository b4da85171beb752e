using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.OBD2.Communications;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Settings;

/// <summary>
/// The adapter and control-unit settings: stored in the preferences, and the ones the scan tool reads put in its settings.
/// </summary>
public sealed class AdapterSettings(ScanToolSettings scanTool, Preferences preferences)
{
    /// <summary>Gets the protocols the adapter can use, by their ELM327 command.</summary>
    public static KeyValueOption[] Protocols { get; } = [new("AT SP 0", "Automatic Detection"), new("AT SP 1", "SAE J1850 PWM"), new("AT SP 2", "SAE J1850 VPW"),
        new("AT SP 3", "ISO 9141-2"), new("AT SP 4", "ISO 14230-4 (KWP 5BAUD)"), new("AT SP 5", "ISO 14230-4 (KWP FAST)"), new("AT SP 6", "ISO 15765-4 (CAN 11/500)"),
        new("AT SP 7", "ISO 15765-4 (CAN 29/500)"), new("AT SP 8", "ISO 15765-4 (CAN 11/250)"), new("AT SP 9", "ISO 15765-4 (CAN 29/250)"), new("AT SP A", "SAE J1939 (CAN 29/250.4k)")];

    public bool FetchOnConnect { get => preferences.Get(nameof(FetchOnConnect), true); set => preferences.Set(nameof(FetchOnConnect), value); }

    public bool GeneratePdfReport { get => preferences.Get(nameof(GeneratePdfReport), false); set => preferences.Set(nameof(GeneratePdfReport), value); }

    public bool SaveRecords { get => preferences.Get(nameof(SaveRecords), true); set => preferences.Set(nameof(SaveRecords), value); }

    public bool UseLessMemory { get => preferences.Get(nameof(UseLessMemory), false); set => preferences.Set(nameof(UseLessMemory), value); }

    public bool ShowDtcNotificationOnConnect { get => preferences.Get(nameof(ShowDtcNotificationOnConnect), true); set => preferences.Set(nameof(ShowDtcNotificationOnConnect), value); }

    public bool EcuAutoPollCacheEnabled { get => preferences.Get(nameof(EcuAutoPollCacheEnabled), true); set => preferences.Set(nameof(EcuAutoPollCacheEnabled), value); }

    public bool TripMonitorSkipForMilEnabled { get => preferences.Get(nameof(TripMonitorSkipForMilEnabled), false); set => preferences.Set(nameof(TripMonitorSkipForMilEnabled), value); }

    public bool PerformanceCheckboxEnabled { get => preferences.Get(nameof(PerformanceCheckboxEnabled), false); set => preferences.Set(nameof(PerformanceCheckboxEnabled), value); }

    /// <summary>Gets or sets whether the scan tool reads the trouble codes right after connecting.</summary>
    public bool AutoScanDtcOnConnect
    {
        get => preferences.Get(nameof(AutoScanDtcOnConnect), scanTool.ReadTroubleCodesOnConnect);
        set => preferences.Set(nameof(AutoScanDtcOnConnect), scanTool.ReadTroubleCodesOnConnect = value);
    }

    /// <summary>Gets or sets how many more times the scan tool opens the Bluetooth link after a failure.</summary>
    public int BluetoothRetries
    {
        get => preferences.Get(nameof(BluetoothRetries), scanTool.ConnectionRetries);
        set => preferences.Set(nameof(BluetoothRetries), scanTool.ConnectionRetries = value);
    }

    /// <summary>Gets or sets how many more times the scan tool reads the trouble codes after a failure.</summary>
    public int DtcReadRetries
    {
        get => preferences.Get(nameof(DtcReadRetries), scanTool.DtcReadRetries);
        set => preferences.Set(nameof(DtcReadRetries), scanTool.DtcReadRetries = value);
    }

    /// <summary>Gets or sets how long the adapter waits for the vehicle, in milliseconds.</summary>
    public int EcuResponseWaitTime
    {
        get => preferences.Get(nameof(EcuResponseWaitTime), scanTool.EcuResponseTimeoutMs);
        set => preferences.Set(nameof(EcuResponseWaitTime), scanTool.EcuResponseTimeoutMs = value);
    }

    /// <summary>Gets or sets the ELM327 adaptive timing mode, 0 to 2.</summary>
    public int ElmAdaptiveTiming
    {
        get => preferences.Get(nameof(ElmAdaptiveTiming), scanTool.AdaptiveTiming);
        set => preferences.Set(nameof(ElmAdaptiveTiming), scanTool.AdaptiveTiming = value);
    }

    /// <summary>Gets the protocol the next connection uses.</summary>
    public KeyValueOption Protocol => Protocols.FirstOrDefault(p => p.Key[^1] == preferences.Get("Obd2Protocol", scanTool.Protocol.ToString())[0]) ?? Protocols[0];

    /// <summary>Sets the protocol the next connection uses, by its ELM327 command (AT SP 0 to A).</summary>
    public void Obd2SetProtocol(string key) => preferences.Set("Obd2Protocol", (scanTool.Protocol = key[^1]).ToString());

    /// <summary>Puts the stored values into the scan tool's settings.</summary>
    public void Apply()
    {
        AutoScanDtcOnConnect = AutoScanDtcOnConnect;
        BluetoothRetries = BluetoothRetries;
        DtcReadRetries = DtcReadRetries;
        EcuResponseWaitTime = EcuResponseWaitTime;
        ElmAdaptiveTiming = ElmAdaptiveTiming;
        Obd2SetProtocol(Protocol.Key);
    }
}

/// <summary>
/// The advanced page: the adapter and control-unit settings, loaded from <see cref="AdapterSettings"/>.
/// </summary>
public sealed class AdvancedViewModel(AdapterSettings setting, IErrorService errorService) : ObservableObject
{
    public bool IsLoading { get; set => SetProperty(ref field, value); } = true;
    public int BluetoothRetries { get; set => SetProperty(ref field, value); } = setting.BluetoothRetries;
    public bool IsFetchOnConnectSelected { get; set => SetProperty(ref field, value); } = setting.FetchOnConnect;
    public bool IsGeneratePdfTicketSelected { get; set => SetProperty(ref field, value); } = setting.GeneratePdfReport;
    public bool IsSaveRecordsSelected { get; set => SetProperty(ref field, value); } = setting.SaveRecords;
    public bool IsLessMemoryRecordSelected { get; set => SetProperty(ref field, value); } = setting.UseLessMemory;
    public bool IsFaultCodesOnConnectSelected { get; set => SetProperty(ref field, value); } = setting.AutoScanDtcOnConnect;
    public bool IsFaultCodesOnConnectVisible { get; set => SetProperty(ref field, value); } = setting.ShowDtcNotificationOnConnect;
    public int FaultCodeReadRetries { get; set => SetProperty(ref field, value); } = setting.DtcReadRetries;
    public int EcuResponseWaitTime { get; set => SetProperty(ref field, value); } = setting.EcuResponseWaitTime;
    public int ElmAdaptiveTiming { get; set => SetProperty(ref field, value); } = setting.ElmAdaptiveTiming;
    public bool IsBretCheckboxEnabled { get; set => SetProperty(ref field, value); } = setting.PerformanceCheckboxEnabled;
    public bool IsAutoPollCacheEnabled { get; set => SetProperty(ref field, value); } = setting.EcuAutoPollCacheEnabled;
    public bool IsMilMonitorSkippingEnabled { get; set => SetProperty(ref field, value); } = setting.TripMonitorSkipForMilEnabled;
    public KeyValueOption SelectedProtocol { get; set => SetProperty(ref field, value); } = setting.Protocol;
}
