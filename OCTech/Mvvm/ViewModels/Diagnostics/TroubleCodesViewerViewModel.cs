/*
 * Reads trouble codes and groups them by ECU, leaving out ECUs with no codes. It can show the scan
 * tool's last read without contacting the vehicle, and clears codes through the shared connection
 * check.
 */
using System.Collections.ObjectModel;
using OCTech.OBD2;
using OCTech.OBD2.TroubleCodes;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

public sealed class TroubleCodesViewerViewModel(ScanTool scanTool) : VehicleReadingViewModel(scanTool)
{
    public ObservableCollection<TroubleCodeGroupViewModel> Groups { get; } = [];

    public ReadCodeOptions ReadCodeOptions { get; set; } = ReadCodeOptions.DefaultForRead;

    /// <summary>
    /// Focus does not read the vehicle; it shows only codes the scan tool already holds.
    /// </summary>
    public override void OnFocused() => QuickEnsureInitialised();

    public void QuickEnsureInitialised()
    {
        // Fills only an empty view, so codes already shown are kept.
        if (Groups.Count == 0 && ScanTool.LastTroubleCodes is { } codes)
        {
            Show(codes);
        }
    }

    public Task ClearAsync() => RunAsync(async () =>
    {
        bool cleared = await ScanTool.ClearTroubleCodesAsync();
        // Groups are emptied whether or not every code was cleared.
        Groups.Clear();
        return cleared ? "Trouble codes cleared. Read again to check." : "The vehicle did not clear every trouble code.";
    });

    protected override async Task<string> ReadAsync() => Show(await ScanTool.ReadTroubleCodesAsync(ReadCodeOptions));

    string Show(TroubleCodeGroup codes)
    {
        Groups.Clear();
        foreach (var ecu in codes.Ecus.Where(e => e.Codes.Count > 0))
        {
            Groups.Add(new TroubleCodeGroupViewModel($"{ecu.EcuName} ({ecu.Ecu})", ecu.Codes.Select(TroubleCodeModel.From)));
        }

        // The count comes from the whole result, including ECUs whose empty groups were left out.
        return codes.IsEmpty ? "No trouble codes." : $"{codes.Count} trouble codes.";
    }
}

public sealed class TroubleCodeGroupViewModel(string name, IEnumerable<TroubleCodeModel> codes) : List<TroubleCodeModel>(codes)
{
    public string Name { get; } = name;

    public override string ToString() => Name;
}
