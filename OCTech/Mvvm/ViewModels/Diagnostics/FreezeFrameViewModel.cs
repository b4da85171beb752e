/*
 * Reads the stored freeze frame and lists its values, and reports when none is stored.
 */
using System.Collections.ObjectModel;
using OCTech.OBD2;
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.Primitives;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

public sealed class FreezeFrameViewModel(ScanTool scanTool) : VehicleReadingViewModel(scanTool)
{
    public ObservableCollection<PIDResponse> Values { get; } = [];

    protected override async Task<string> ReadAsync()
    {
        var frame = await ScanTool.ReadFreezeFrameAsync();
        // Values are cleared before the null check, so an empty read also clears the previous
        // frame.
        Values.Clear();
        if (frame is null)
        {
            return "No freeze frame stored.";
        }

        foreach (var value in frame.Values)
        {
            Values.Add(value);
        }

        // The status names the stored code and the ECU name that EcuMessage.NameOf returns for the
        // frame's ECU.
        return $"Freeze frame of {frame.Code} ({EcuMessage.NameOf(frame.Ecu)})";
    }
}
