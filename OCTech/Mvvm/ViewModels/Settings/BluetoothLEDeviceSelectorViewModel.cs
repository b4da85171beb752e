/*
 * Modal that scans for Bluetooth LE devices as soon as it is created and closes with the device
 * the user picks.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;

namespace OCTech.Mvvm.ViewModels.Settings;

public class BluetoothLEDeviceSelectorViewModel : ModalViewModel
{
    bool isScanning;

    public BluetoothLEDeviceSelectorViewModel() => ScanCommand.Execute(null);

    public ObservableCollection<IDiscoveredBleDevice> Devices { get; } = [];

    public bool IsScanning { get => isScanning; private set => SetProperty(ref isScanning, value); }

    /// <summary>
    /// Each read of ScanCommand builds a new command. The list is cleared before the scan is
    /// awaited, and IsScanning is lowered once results are added.
    /// </summary>
    public ICommand ScanCommand => new AsyncRelayCommand(async () =>
    {
        IsScanning = true;
        Devices.Clear();
        foreach (var device in await BluetoothLEManager.Instance.ScanAsync(lowEnergy: true))
        {
            Devices.Add(device);
        }

        IsScanning = false;
    });

    public IDiscoveredBleDevice? SelectedDevice
    {
        get => Result as IDiscoveredBleDevice;
        // Picking a device closes the dialog with it as result; setting null closes it as
        // cancelled.
        set => Close(value != null, value);
    }
}
