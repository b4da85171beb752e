using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Type;

namespace OCTech.Utilities.VehicleReporting;

public sealed class EcuSupportedItemsViewModel
{
    /// <summary>
    /// Example: range 0x20 gives the header "PIDs 21-40" and PIDs 0x21 to 0x3F, all marked
    /// unsupported. The header end is capped at FF.
    /// </summary>
    public EcuSupportedItemsViewModel(PidRange range)
        : this($"PIDs {(int)range + 1:X2}-{Math.Min((int)range + 0x20, 0xFF):X2}", StandardPIDs.All.Where(p => p.Id > (int)range && p.Id < (int)range + 0x20).Select(p => (byte)p.Id), false)
    {
    }

    public EcuSupportedItemsViewModel(string header, IEnumerable<byte> pids, bool isSupported = true)
    {
        Header = header;
        // Multiples of 0x20 are always dropped, so 0x00, 0x20 and 0x40 never appear in Pids.
        Pids = [.. pids.Where(p => p % 0x20 != 0).Select(p => new SupportedPidItem(p, isSupported))];
    }

    public string Header { get; }

    public List<SupportedPidItem> Pids { get; }
}

public sealed class SupportedPidItem(byte pid, bool isSupported) : ObservableObject
{
    public byte Pid => pid;

    public string Name => $"{pid:X2} {StandardPIDs.Get(pid)?.Name ?? "Unknown parameter"}";

    public bool IsSupported { get => isSupported; set => SetProperty(ref isSupported, value); }

    public override string ToString() => Name;
}
