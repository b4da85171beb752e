/*
 * Setup assistant steps, each a NextSequencerViewModel whose OnNext returns the next step or null
 * to end. The units step stores the metric choice in AppInformationCache and closes; the adapter
 * step stores the connection type and, for Bluetooth types, routes through a pairing step to the
 * connection step. The connection step keeps most state in a dictionary keyed by property name,
 * scans for Bluetooth adapters or test-connects through ScanTool, and on Next either saves the
 * type and tested device to preferences or moves to a contact support step after a failure.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Connection;
using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Setup;

public enum ConnectionDuty
{
    Connect,
    Simulate,
    Import,
    External,
}

public class SetupAssistantMeasurementViewModel : NextSequencerViewModel
{
    /// <summary>
    /// Starts from the cached unit choice; it is written back only in OnNext.
    /// </summary>
    bool isMetric = AppInformationCache.Instance.IsMetric;

    public bool IsMetric
    {
        get => isMetric;
        set
        {
            // IsImperial is derived from IsMetric, so it is announced as well.
            SetProperty(ref isMetric, value);
            OnPropertyChanged(nameof(IsImperial));
        }
    }

    public bool IsImperial { get => !IsMetric; set => IsMetric = !value; }

    protected override NextSequencerViewModel? OnNext()
    {
        AppInformationCache.Instance.IsMetric = IsMetric;
        return null;
    }
}

public sealed class SetupAssistantUnitsViewModel : SetupAssistantMeasurementViewModel, IOnboardingUnitsViewModel, IClosable<ClosedEventArgs>
{
    public event EventHandler<ClosedEventArgs>? Closed;

    public bool StatusOkPressed { get; private set; }

    /// <summary>
    /// The flag and the saved choice are set before Closed is raised, so listeners see both.
    /// </summary>
    protected override NextSequencerViewModel? OnNext()
    {
        StatusOkPressed = true;
        base.OnNext();
        Closed?.Invoke(this, new ClosedEventArgs(true));
        return null;
    }
}

public sealed class SetupAssistantAdapterSelectionViewModel(Preferences preferences, ScanTool scanTool, IUserInitiatedActionHandler userInitiatedActionHandler)
    : NextSequencerViewModel, IOnboardingAdaptersViewModel
{
    public IReadOnlyList<ConnectionType> ConnectionTypes { get; } = Enum.GetValues<ConnectionType>();

    /// <summary>
    /// Read from preferences with WiFi as default; written back only on Next.
    /// </summary>
    public ConnectionType ConnectionType { get; set; } = preferences.Get(ScanToolPreferences.ConnectionType, ConnectionType.WiFi);

    protected override NextSequencerViewModel? OnNext()
    {
        preferences.Set(ScanToolPreferences.ConnectionType, ConnectionType);
        var connection = new SetupAssistantConnectionViewModel(preferences, scanTool, userInitiatedActionHandler);
        // Bluetooth types get the pairing step first, which then hands over to the same connection
        // step.
        return ConnectionType is ConnectionType.Bluetooth or ConnectionType.BluetoothLE ? new SetupAssistantBluetoothPairingViewModel(connection) : connection;
    }
}

public sealed class SetupAssistantBluetoothPairingViewModel(NextSequencerViewModel next) : NextSequencerViewModel
{
    /// <summary>
    /// Moves straight on to the step it was given.
    /// </summary>
    protected override NextSequencerViewModel? OnNext() => next;
}

public sealed class SetupAssistantContactSupportViewModel(string? details) : NextSequencerViewModel
{
    public string? Details => details;

    /// <summary>
    /// Ends the sequence.
    /// </summary>
    protected override NextSequencerViewModel? OnNext() => null;
}

public sealed class SetupAssistantConnectionViewModel : NextSequencerViewModel, IOnboardingVehicleViewModel
{
    /// <summary>
    /// Backing store for most properties, keyed by property name through CallerMemberName in Get,
    /// Set and SetAll; a missing key returns the getter's fallback.
    /// </summary>
    readonly Dictionary<string, object?> values = [];
    readonly Preferences preferences;
    readonly ScanTool scanTool;
    readonly IUserInitiatedActionHandler userInitiatedActionHandler;
    /// <summary>
    /// Results of the latest Bluetooth scan, used to map SelectedAdapter's display name back to a
    /// device.
    /// </summary>
    IReadOnlyList<IDiscoveredBleDevice> devices = [];
    (ConnectionType, IDiscoveredBleDevice?)? tested;

    public SetupAssistantConnectionViewModel(Preferences preferences, ScanTool scanTool, IUserInitiatedActionHandler userInitiatedActionHandler)
    {
        this.preferences = preferences;
        this.scanTool = scanTool;
        this.userInitiatedActionHandler = userInitiatedActionHandler;
        var type = preferences.Get(ScanToolPreferences.ConnectionType, ConnectionType.WiFi);
        // A stored Simulated type is shown as the Simulate duty with WiFi as the connection type,
        // since Simulated is not among the choosable types here.
        values[nameof(ConnectionType)] = type == ConnectionType.Simulated ? ConnectionType.WiFi : type;
        values[nameof(ConnectionDuty)] = type == ConnectionType.Simulated ? ConnectionDuty.Simulate : ConnectionDuty.Connect;
        CurrentAdapter = preferences.Get<string?>(ScanToolPreferences.BluetoothDeviceName, null);
        CurrentAdapterMacAddress = preferences.Get<string?>(ScanToolPreferences.BluetoothDeviceId, null);
        TestOrFetchDevicesCommand = new AsyncRelayCommand(TestOrFetchDevicesAsync);
    }

    /// <summary>
    /// Uses SetAll because the duty booleans derive from this value.
    /// </summary>
    public ConnectionDuty ConnectionDuty { get => Get<ConnectionDuty>(); set => SetAll(value); }

    /// <summary>
    /// Radio-button booleans; Choose only acts on true, so the unchecked button's false does not
    /// change the duty.
    /// </summary>
    public bool IsConnectDutyConnection { get => ConnectionDuty == ConnectionDuty.Connect; set => Choose(value, ConnectionDuty.Connect); }

    public bool IsSimulateDutyConnection { get => ConnectionDuty == ConnectionDuty.Simulate; set => Choose(value, ConnectionDuty.Simulate); }

    public bool IsImportDutyConnection { get => ConnectionDuty == ConnectionDuty.Import; set => Choose(value, ConnectionDuty.Import); }

    public bool IsExternalDutyConnection { get => ConnectionDuty == ConnectionDuty.External; set => Choose(value, ConnectionDuty.External); }

    public bool ConnectionDutyIsWireless { get => !ConnectionDutyIsNotWireless; set => ConnectionDutyIsNotWireless = !value; }

    public bool ConnectionDutyIsNotWireless { get => Get<bool>(); set => SetAll(value); }

    public ConnectionType ConnectionType { get => Get<ConnectionType>(); set => SetAll(value); }

    public bool IsBluetoothConnectionType { get => ConnectionType == ConnectionType.Bluetooth; set => Choose(value, ConnectionType.Bluetooth); }

    public bool IsBluetoothLEConnectionType { get => ConnectionType == ConnectionType.BluetoothLE; set => Choose(value, ConnectionType.BluetoothLE); }

    public bool IsElm327ConnectionType { get => ConnectionType == ConnectionType.WiFi; set => Choose(value, ConnectionType.WiFi); }

    /// <summary>
    /// Two-state toggle over the AdapterModel string; AdapterModel's SetAll refreshes this
    /// property.
    /// </summary>
    public bool IsObdLinkConnectionType { get => AdapterModel == "OBDLink"; set => AdapterModel = value ? "OBDLink" : "ELM327"; }

    public string? ConnectionInstructionHeader { get => Get<string?>(); set => Set(value); }

    public string? ConnectionInstructionBody { get => Get<string?>(); set => Set(value); }

    public bool ConnectionInstructionIsOk { get => Get<bool>(); set => Set(value); }

    public bool ConnectionInstructionIsError { get => Get<bool>(); set => Set(value); }

    /// <summary>
    /// Derived from the two flags; Instruct announces it explicitly.
    /// </summary>
    public string ConnectionInstructionState => ConnectionInstructionIsOk ? "Ok" : ConnectionInstructionIsError ? "Error" : "None";

    public string? CurrentAdapter { get => Get<string?>(); set => Set(value); }

    public string? CurrentAdapterMacAddress { get => Get<string?>(); set => Set(value); }

    public string? AvailableAdapters { get => Get<string?>(); set => Set(value); }

    public string? SelectedAdapter { get => Get<string?>(); set => Set(value); }

    /// <summary>
    /// "ELM327" until set.
    /// </summary>
    public string? AdapterModel { get => Get("ELM327"); set => SetAll(value); }

    public string? EngineType { get => Get("Gasoline"); set => Set(value); }

    public bool IsSpanishOem { get => Get<bool>(); set => Set(value); }

    public bool NeedMoreInfoForIp { get => Get<bool>(); set => Set(value); }

    public IAsyncRelayCommand TestOrFetchDevicesCommand { get; }

    protected override NextSequencerViewModel? OnNext()
    {
        // After a failed test or an empty scan, Next leads to contact support with the message
        // shown.
        if (ConnectionInstructionIsError)
        {
            return new SetupAssistantContactSupportViewModel(ConnectionInstructionBody);
        }

        // The Simulate duty is saved as Simulated whatever type is selected.
        var type = IsSimulateDutyConnection ? ConnectionType.Simulated : ConnectionType;
        preferences.Set(ScanToolPreferences.ConnectionType, type);
        // The device is saved only when a test ran with the same type as the one being saved and
        // with a device.
        if (tested is var (testedType, device) && testedType == type && device != null)
        {
            preferences.Set(ScanToolPreferences.BluetoothDeviceId, device.ID);
            preferences.Set(ScanToolPreferences.BluetoothDeviceName, device.DisplayName);
        }

        return null;
    }

    async Task TestOrFetchDevicesAsync()
    {
        var type = IsSimulateDutyConnection ? ConnectionType.Simulated : ConnectionType;
        // Resolved by display name from the latest scan; null when no scan ran or nothing matches.
        var device = devices.FirstOrDefault(d => d.DisplayName == SelectedAdapter);
        // For a Bluetooth type without a resolved device, this press scans and returns; a later
        // press with a listed adapter selected runs the test. The low-energy flag is set only for
        // BluetoothLE.
        if (type is ConnectionType.Bluetooth or ConnectionType.BluetoothLE && device == null)
        {
            devices = await BluetoothLEManager.Instance.ScanAsync(type == ConnectionType.BluetoothLE);
            AvailableAdapters = string.Join(", ", devices.Select(d => d.DisplayName));
            SelectedAdapter = devices.FirstOrDefault()?.DisplayName;
            // An empty scan counts as an error, so Next then leads to contact support.
            Instruct(devices.Count > 0, devices.Count > 0 ? "Adapters found" : "No adapter found", "Choose the selected adapter, then test the connection.");
            return;
        }

        // Remembers what was tested so OnNext can save the matching device.
        tested = (type, device);
        scanTool.Settings.ConnectionType = type;
        if (device != null)
        {
            scanTool.Settings.DeviceAddress = CurrentAdapterMacAddress = device.ID;
            scanTool.Settings.DeviceName = CurrentAdapter = device.DisplayName;
        }

        // The outcome is read from scanTool after initialization.
        await userInitiatedActionHandler.RequestInitializeScanToolAsync(true);
        bool connected = scanTool.IsConnected;
        Instruct(connected, connected ? "Connected" : "Connection failed", connected ? $"{scanTool.Status.Message}. VIN: {scanTool.VehicleVIN}" : scanTool.Status.Message);
        // Disconnects after the test, then copies the scan tool settings into preferences.
        await scanTool.DisconnectAsync();
        ScanToolPreferences.Apply(preferences, scanTool.Settings);
    }

    void Instruct(bool ok, string header, string? body)
    {
        ConnectionInstructionIsOk = ok;
        ConnectionInstructionIsError = !ok;
        ConnectionInstructionBody = body;
        ConnectionInstructionHeader = header;
        // The state string is derived, so Set does not announce it.
        OnPropertyChanged(nameof(ConnectionInstructionState));
    }

    void Choose<TChoice>(bool chosen, TChoice choice)
    {
        if (chosen)
        {
            // Stored under the type's name, "ConnectionDuty" or "ConnectionType", the same keys
            // those properties use, so Choose writes the value they read. SetAll then refreshes
            // every derived boolean.
            SetAll(choice, typeof(TChoice).Name);
        }
    }

    /// <summary>
    /// The cast assumes the stored value is a TValue.
    /// </summary>
    TValue Get<TValue>(TValue fallback = default!, [CallerMemberName] string name = "") => values.TryGetValue(name, out var value) ? (TValue)value! : fallback;

    /// <summary>
    /// Returns whether the value changed; an equal value raises no notification.
    /// </summary>
    bool Set(object? value, [CallerMemberName] string name = "")
    {
        if (values.TryGetValue(name, out var old) && Equals(old, value))
        {
            return false;
        }

        values[name] = value;
        OnPropertyChanged(name);
        return true;
    }

    void SetAll(object? value, [CallerMemberName] string name = "")
    {
        if (Set(value, name))
        {
            // An empty property name tells bindings that all properties changed, which refreshes
            // the derived booleans.
            OnPropertyChanged(string.Empty);
        }
    }
}
