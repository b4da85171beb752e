/*
 * Turns the scan tool's per-ECU table of supported PIDs into display lines: either one count per
 * ECU or one line per PID.
 */
using OCTech.OBD2;
using OCTech.OBD2.PIDs;

namespace OCTech.Mvvm.ViewModels.Enhanced;

public sealed class EnhancedNetworkViewerViewModel(ScanTool scanTool)
{
    public IReadOnlyList<string> Networks =>
        [.. scanTool.SupportedPidNumbersByEcu.Select(e => $"{e.Key}: {e.Value.Count} parameters")];
}

public sealed class EnhancedFeatureViewerViewModel(ScanTool scanTool)
{
    public IReadOnlyList<string> Features =>
        [.. scanTool.SupportedPidNumbersByEcu.SelectMany(e => e.Value.Select(p => $"{e.Key}: {StandardPIDs.Get(p)?.Name ?? $"PID {p:X2}"}"))];
}
