using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Type;

namespace OCTech.Utilities.VehicleReporting;

/// <summary>
/// The supported PIDs of one control unit, or the PIDs of one SAE range to mark as supported.
/// </summary>
public sealed class EcuSupportedItemsViewModel
{
    /// <summary>Initializes the known PIDs of an SAE range, none marked.</summary>
    public EcuSupportedItemsViewModel(SaeErrorType range)
        : this($"PIDs {(int)range + 1:X2}-{Math.Min((int)range + 0x20, 0xFF):X2}", StandardPIDs.All.Where(p => p.Id > (int)range && p.Id < (int)range + 0x20).Select(p => (byte)p.Id), false)
    {
    }

    /// <summary>Initializes the PIDs of a control unit.</summary>
    public EcuSupportedItemsViewModel(string header, IEnumerable<byte> pids, bool isSupported = true)
    {
        Header = header;
        GpsPrata = [.. pids.Where(p => p % 0x20 != 0).Select(p => new SupportedPidItem(p, isSupported))];
    }

    /// <summary>Gets the group's title.</summary>
    public string Header { get; }

    /// <summary>Gets the group's PIDs.</summary>
    public List<SupportedPidItem> GpsPrata { get; }
}

/// <summary>
/// A mode 01 PID and whether it is supported.
/// </summary>
public sealed class SupportedPidItem(byte pid, bool isSupported) : ObservableObject
{
    /// <summary>Gets the PID number.</summary>
    public byte Pid => pid;

    /// <summary>Gets the PID number and name.</summary>
    public string Name => $"{pid:X2} {StandardPIDs.Get(pid)?.Name ?? "Unknown parameter"}";

    /// <summary>Gets or sets whether the PID is supported.</summary>
    public bool IsSupported { get => isSupported; set => SetProperty(ref isSupported, value); }

    /// <inheritdoc />
    public override string ToString() => Name;
}
