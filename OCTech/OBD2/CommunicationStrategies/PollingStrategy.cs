/*
 * Plans how PID reads become requests. Plan batches eligible PIDs, Request builds the bytes for a
 * group, and Split cuts a batched reply back into per-PID data.
 */
using OCTech.OBD2.Parameters;

namespace OCTech.OBD2.CommunicationStrategies;

public enum PollingStrategy
{
    Standard,
    Fast,
}

public static class PollingPlan
{
    public const int MaxPidsPerRequest = 6;

    public static IEnumerable<IReadOnlyList<PID>> Plan(IEnumerable<PID> pids, PollingStrategy strategy, bool isCan)
    {
        var list = pids.ToList();
        // A PID is batched only under Fast on CAN, in mode 1, with an ID up to 0xFF and no header.
        // Batches hold at most six PIDs and come before all single-PID groups, so output order can
        // differ from input order.
        bool Shared(PID p) => strategy == PollingStrategy.Fast && isCan && p.Mode == 1 && p.Id <= 0xFF && p.Header is null;
        foreach (var chunk in list.Where(Shared).Chunk(MaxPidsPerRequest)) yield return chunk;
        foreach (var p in list.Where(p => !Shared(p))) yield return [p];
    }

    public static byte[] Request(IReadOnlyList<PID> group) => group.Count == 1 ? group[0].Request : [1, .. group.Select(p => (byte)p.Id)];

    public static IEnumerable<(PID Pid, byte[] Data)> Split(IReadOnlyList<PID> group, IReadOnlyList<byte> answer)
    {
        // Reads runs of [pid, data…], taking DataLength bytes per PID, and stops at an unknown PID
        // or a truncated run. Example: group 0x0C (2 bytes), 0x0D (1 byte) with [0x0C, 0x1A, 0xF8,
        // 0x0D, 0x40] gives [0x1A, 0xF8] and [0x40].
        for (int i = 0; i < answer.Count;)
        {
            var pid = group.FirstOrDefault(p => p.Id == answer[i]);
            if (pid is null || i + 1 + pid.DataLength > answer.Count) yield break;
            yield return (pid, [.. answer.Skip(i + 1).Take(pid.DataLength)]);
            i += 1 + pid.DataLength;
        }
    }
}
