namespace OCTech.Core.Logging;

/// <summary>
/// The adapter's message log: what happened on the link and with the sensors, newest last.
/// </summary>
public interface IMessageLogService
{
    /// <summary>Adds a message.</summary>
    void Log(string message);

    /// <summary>Gets the messages logged so far.</summary>
    IReadOnlyList<string> GetMessages();
}
