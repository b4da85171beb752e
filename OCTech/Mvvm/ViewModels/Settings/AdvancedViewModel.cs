/*
 * Persists adapter options in a preferences store keyed by property name and mirrors the
 * connection-related ones into ScanToolSettings. AdapterSettings is the write-through layer: reads
 * fall back to defaults or to the scan tool's current values, and writes update both.
 * AdvancedViewModel copies every value once at construction; its setters only notify and do not
 * write back to AdapterSettings.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.Connection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.OBD2.Communications;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Settings;

public sealed class AdapterSettings(ScanToolSettings scanTool, Preferences preferences)
{
    /// <summary>
    /// Each property stores its value under its own name through CallerMemberName. Renaming a
    /// property therefore changes its preference key and leaves the old saved value unread.
    /// </summary>
    public bool FetchOnConnect { get => Get(true); set => Set(value); }
    public bool GeneratePdfReport { get => Get(false); set => Set(value); }
    public bool SaveRecords { get => Get(true); set => Set(value); }
    public bool UseLessMemory { get => Get(false); set => Set(value); }
    public bool ShowDtcNotificationOnConnect { get => Get(true); set => Set(value); }
    public bool EcuAutoPollCacheEnabled { get => Get(true); set => Set(value); }
    public bool TripMonitorSkipForMilEnabled { get => Get(false); set => Set(value); }
    public bool PerformanceCheckboxEnabled { get => Get(false); set => Set(value); }
    /// <summary>
    /// From here down, properties default to the scan tool's current value. When set, they assign
    /// the scan tool first and then store the assigned value.
    /// </summary>
    public bool AutoScanDtcOnConnect { get => Get(scanTool.ReadTroubleCodesOnConnect); set => Set(scanTool.ReadTroubleCodesOnConnect = value); }
    public int BluetoothRetries { get => Get(scanTool.ConnectionRetries); set => Set(scanTool.ConnectionRetries = value); }
    public int DtcReadRetries { get => Get(scanTool.DtcReadRetries); set => Set(scanTool.DtcReadRetries = value); }
    public int EcuResponseWaitTime { get => Get(scanTool.EcuResponseTimeoutMs); set => Set(scanTool.EcuResponseTimeoutMs = value); }
    public int ElmAdaptiveTiming { get => Get(scanTool.AdaptiveTiming); set => Set(scanTool.AdaptiveTiming = value); }

    /// <summary>
    /// The key is the adapter command AT SP followed by the stored protocol, falling back to the
    /// scan tool's current protocol when none is stored.
    /// </summary>
    public KeyValueOption Protocol => new("AT SP " + preferences.Get(ScanToolPreferences.Protocol, scanTool.Protocol.ToString()), string.Empty);

    /// <summary>
    /// Takes the last character of the key as the protocol, so AT SP 6 stores 6; the key must not
    /// be empty.
    /// </summary>
    public void Obd2SetProtocol(string key) => preferences.Set(ScanToolPreferences.Protocol, (scanTool.Protocol = key[^1]).ToString());

    /// <summary>
    /// Reads every stored value and writes it straight back, so the setters push the saved values
    /// into the scan tool; the protocol is reapplied last. The right side of each tuple is read
    /// completely before any assignment.
    /// </summary>
    public void Apply()
    {
        (AutoScanDtcOnConnect, BluetoothRetries, DtcReadRetries) = (AutoScanDtcOnConnect, BluetoothRetries, DtcReadRetries);
        (EcuResponseWaitTime, ElmAdaptiveTiming) = (EcuResponseWaitTime, ElmAdaptiveTiming);
        Obd2SetProtocol(Protocol.Key);
    }

    T Get<T>(T defaultValue, [CallerMemberName] string key = "") => preferences.Get(key, defaultValue);

    void Set<T>(T value, [CallerMemberName] string key = "") => preferences.Set(key, value);
}

public sealed class AdvancedViewModel(AdapterSettings setting, IErrorService errorService) : ObservableObject
{
    /// <summary>
    /// Starts as true; nothing in this class clears it.
    /// </summary>
    public bool IsLoading { get; set => SetProperty(ref field, value); } = true;
    /// <summary>
    /// Every initializer reads the setting once, when the view model is created, so later changes
    /// to AdapterSettings are not reflected here.
    /// </summary>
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
