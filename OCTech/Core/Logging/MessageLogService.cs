namespace OCTech.Core.Logging;

/// <summary>
/// The adapter's message log: what happened on the link and with the sensors, newest last.
/// </summary>
public interface IMessageLogService
{
    void Log(string message);

    IReadOnlyList<string> GetMessages();
}
