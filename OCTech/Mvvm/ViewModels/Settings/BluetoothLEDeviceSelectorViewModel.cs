using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;

namespace OCTech.Mvvm.ViewModels.Settings;

/// <summary>
/// Scans for Bluetooth LE adapters; picking one closes the page with it.
/// </summary>
public class BluetoothLEDeviceSelectorViewModel : ModalViewModel
{
    bool isScanning;

    /// <summary>Gets the adapters found.</summary>
    public ObservableCollection<IDiscoveredBleDevice> Devices { get; } = [];

    /// <summary>Gets a value indicating whether a scan runs.</summary>
    public bool IsScanning { get => isScanning; private set => SetProperty(ref isScanning, value); }

    /// <summary>Gets the command that scans for adapters.</summary>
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

    /// <summary>Sets the picked adapter, which closes the page with it.</summary>
    public IDiscoveredBleDevice? SelectedDevice
    {
        get => Result as IDiscoveredBleDevice;
        set => Close(value != null, value);
    }
}
