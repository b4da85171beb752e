/*
 * Expands each PID response into three display lines: its text, its source, and its hex data with
 * the local read time. The lines are computed once, at construction.
 */
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.Primitives;

namespace OCTech.Mvvm.Core.Primitives;

public sealed class PIDResultsViewModel(IEnumerable<PIDResponse> responses)
{
    public IReadOnlyList<string> Results { get; } = [.. responses.SelectMany(r => new[]
    {
        r.ToString(),
        $"PID {r.FullPID} from {EcuMessage.NameOf(r.Ecu)} ({r.Ecu})",
        $"Data bytes {Convert.ToHexString([.. r.Data])}, read at {r.Timestamp.ToLocalTime():T}",
    })];
}
