using OCTech.OBD2;
using OCTech.OBD2.PIDs;

namespace OCTech.Mvvm.ViewModels.Enhanced;

/// <summary>The control units the autodetection found on the vehicle's network, with how many parameters each reports.</summary>
public sealed class EnhancedNetworkViewerViewModel(ScanTool scanTool)
{
    public IReadOnlyList<string> Networks =>
        [.. scanTool.SupportedPidNumbersByEcu.Select(e => $"{e.Key}: {e.Value.Count} parameters")];
}

/// <summary>The features the autodetection found: the parameters each control unit reports, by name.</summary>
public sealed class EnhancedFeatureViewerViewModel(ScanTool scanTool)
{
    public IReadOnlyList<string> Features =>
        [.. scanTool.SupportedPidNumbersByEcu.SelectMany(e => e.Value.Select(p => $"{e.Key}: {StandardPIDs.Get(p)?.Name ?? $"PID {p:X2}"}"))];
}
