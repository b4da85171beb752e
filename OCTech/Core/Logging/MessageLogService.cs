/*
 * Keeps a bounded, timestamped in-memory log fed by scan-tool connection events.
 */
using OCTech.OBD2;

namespace OCTech.Core.Logging;

public interface IMessageLogService
{
    void Log(string message);

    IReadOnlyList<string> GetMessages();
}

public sealed class MessageLogService : IMessageLogService
{
    /// <summary>
    /// Maximum number of messages kept; older ones are dropped first.
    /// </summary>
    const int Capacity = 500;
    readonly List<string> messages = [];

    public MessageLogService(ScanTool scanTool)
    {
        scanTool.ConnectionProgressChanged += (_, e) => Log(e.Message);
        scanTool.ConnectionStatusDetailsStatusChanged += (_, e) => Log($"{e.ConnectionStatus}: {e.Message}");
    }

    public void Log(string message)
    {
        lock (messages)
        {
            messages.Add($"{DateTime.Now:HH:mm:ss} {message}");
            if (messages.Count > Capacity)
            {
                // Drops the oldest message once the count passes 500, so the list never holds more
                // than 500 entries.
                messages.RemoveAt(0);
            }
        }
    }

    public IReadOnlyList<string> GetMessages()
    {
        lock (messages)
        {
            // Returns a copy made under the lock, so callers can enumerate it while logging
            // continues.
            return [.. messages];
        }
    }
}
