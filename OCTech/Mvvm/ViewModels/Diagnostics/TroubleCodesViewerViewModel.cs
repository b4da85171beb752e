using System.Collections.ObjectModel;
using OCTech.OBD2;
using OCTech.OBD2.TroubleCodes;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

/// <summary>
/// Reads and clears the vehicle's trouble codes and lists them per control unit.
/// </summary>
public sealed class TroubleCodesViewerViewModel(ScanTool scanTool) : VehicleReadingViewModel(scanTool)
{
    /// <summary>Gets the codes of the last read, one group per control unit.</summary>
    public ObservableCollection<TroubleCodeGroupViewModel> Groups { get; } = [];

    /// <summary>Gets or sets which codes a read asks for.</summary>
    public ReadCodeOptions ReadCodeOptions { get; set; } = ReadCodeOptions.DefaultForRead;

    /// <inheritdoc />
    public override void OnFocused() => QuickEnsureInitialised();

    /// <summary>Shows the codes the scan tool read last, without asking the vehicle, when none are shown yet.</summary>
    public void QuickEnsureInitialised()
    {
        if (Groups.Count == 0 && ScanTool.LastTroubleCodes is { } codes)
        {
            Show(codes);
        }
    }

    /// <summary>Clears the codes in the vehicle; the user has confirmed it.</summary>
    public Task ClearAsync() => RunAsync(async () =>
    {
        bool cleared = await ScanTool.ClearTroubleCodesAsync();
        Groups.Clear();
        return cleared ? "Trouble codes cleared. Read again to check." : "The vehicle did not clear every trouble code.";
    });

    /// <inheritdoc />
    protected override async Task<string> ReadAsync() => Show(await ScanTool.ReadTroubleCodesAsync(ReadCodeOptions));

    string Show(TroubleCodeGroup codes)
    {
        Groups.Clear();
        foreach (var ecu in codes.Ecus.Where(e => e.Codes.Count > 0))
        {
            Groups.Add(new TroubleCodeGroupViewModel($"{ecu.EcuName} ({ecu.Ecu})", ecu.Codes.Select(TroubleCodeModel.From)));
        }

        return codes.IsEmpty ? "No trouble codes." : $"{codes.Count} trouble codes.";
    }
}

/// <summary>
/// The trouble codes of one control unit.
/// </summary>
public sealed class TroubleCodeGroupViewModel(string name, IEnumerable<TroubleCodeModel> codes) : List<TroubleCodeModel>(codes)
{
    /// <summary>Gets the control unit's name and address.</summary>
    public string Name { get; } = name;

    /// <inheritdoc />
    public override string ToString() => Name;
}
