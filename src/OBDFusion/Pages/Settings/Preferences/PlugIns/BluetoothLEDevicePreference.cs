using OCTech.AppCore.Connection;
using OCTech.AppCore.Errors;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// Represents a preference for selecting a Bluetooth LE device.
/// </summary>
internal sealed partial class BluetoothLEDevicePreference : Preference
{
    private readonly OCTech.Utilities.Settings.Preferences preferences;
    private readonly IDialogService dialogService;
    private readonly IErrorService errorService;
    private CommunityToolkit.Mvvm.Input.AsyncRelayCommand displaySelectorCommand;

    internal BluetoothLEDevicePreference(OCTech.Utilities.Settings.Preferences preferences, IDialogService dialogService, IErrorService errorService)
        : base("Bluetooth LE adapter")
    {
        this.preferences = preferences;
        this.dialogService = dialogService;
        this.errorService = errorService;
        // Any value change refreshes this preference, which raises DeviceName's change; the change
        // report raised during that refresh is dropped.
        OnValueChanged = preference => preference.RefreshValue();
    }

    /// <summary>
    /// Gets or sets the chosen device, as the preferences keep it.
    /// </summary>
    private DiscoveredBleDevice StoredDevice
    {
        // Both keys are read anew on each access; with nothing stored, the device is built from
        // the empty-string defaults.
        get => new(preferences.Get(ScanToolPreferences.BluetoothDeviceId, string.Empty), preferences.Get(ScanToolPreferences.BluetoothDeviceName, string.Empty));
        set
        {
            // ID and name are written together so they keep describing the same device.
            preferences.Set(ScanToolPreferences.BluetoothDeviceId, value.ID);
            preferences.Set(ScanToolPreferences.BluetoothDeviceName, value.Name);
        }
    }

    /// <summary>
    /// Gets the name of the Bluetooth LE device.
    /// </summary>
    public string DeviceName => StoredDevice.IsEmptyDevice ? string.Empty : StoredDevice.DisplayName;

    /// <summary>
    /// Refreshes the value of the preference.
    /// </summary>
    protected sealed override void RefreshValueCore() =>
        OnPropertyChanged(nameof(DeviceName));

    /// <summary>
    /// Configures the parent layout.
    /// </summary>
    /// <param name="parent">The parent layout.</param>
    internal sealed override void ConfigureParent(Microsoft.Maui.Controls.Layout parent)
    {
        base.ConfigureParent(parent);
        parent.Add(new Button { Text = "Choose the Bluetooth LE adapter", Command = DisplaySelectorCommand });

        // Once the layout is configured, Message follows DeviceName and falls back to the
        // no-device text when no name is stored.
        PropertyChanged += (sender, e) =>
        {
            switch (e.PropertyName)
            {
                case nameof(DeviceName):
                    Message = $"{(string.IsNullOrEmpty(DeviceName) ? LanguageResources.NoDevice : DeviceName)}";
                    break;
            }
        };
    }

    /// <summary>
    /// Gets the command for displaying the selector for the Bluetooth LE device.
    /// </summary>
    public CommunityToolkit.Mvvm.Input.IAsyncRelayCommand DisplaySelectorCommand =>
        displaySelectorCommand ??= new CommunityToolkit.Mvvm.Input.AsyncRelayCommand(async () =>
        {
            var device = await BluetoothLEManager.Instance.DisplayBluetoothLEDeviceDiscoveryPageAsync();

            // A dismissed picker, or a device without an ID, leaves the stored choice as it was.
            if (string.IsNullOrEmpty(device?.ID))
                return;

            // The stored entry is reused only when it names the same device as the picked one.
            var blHandler = new BluetoothLEHandler(StoredDevice.IsEmptyDevice || StoredDevice.ID != device.ID
                ? device
                : StoredDevice.ToDiscoveredBluetoothLEDevice());

            StoredDevice = blHandler.ToStoredBluetoothLEDevice();
            errorService.Handle(new OCTech.AppCore.Errors.Error { Exception = default, Message = string.Empty,
                Severity = ErrorSeverity.ShowToast });
            // Reaches OnValueChanged, which refreshes DeviceName and with it Message.
            OnPreferenceValueChanged(string.Empty);
        });
}
