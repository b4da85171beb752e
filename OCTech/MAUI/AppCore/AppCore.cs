/*
 * Wraps MAUI's default Preferences store for key checks and typed reads, and holds a process-wide
 * optional event logger. EventProperties is a string dictionary that also carries a timestamp
 * fixed at construction.
 */
namespace OCTech.MAUI.AppCore;

public static class Settings
{
    public static bool HasValue(string key) => Microsoft.Maui.Storage.Preferences.Default.ContainsKey(key);

    public static T Get<T>(string key, T defaultValue) => Microsoft.Maui.Storage.Preferences.Default.Get(key, defaultValue);
}

public sealed class ObdPreferences
{
    public bool DebugMode { get; set; }
}

public static class AppServices
{
    /// <summary>
    /// Readiness is judged by the logger alone, so setting it back to null reports uninitialized
    /// again.
    /// </summary>
    public static bool IsInitialized => Logger != null;

    public static IEventLogger? Logger { get; set; }
}

public interface IEventLogger
{
    Task LogEventAsync(string eventName, EventProperties properties);
}

public sealed class EventProperties(DateTime time) : Dictionary<string, string>
{
    public DateTime Time { get; } = time;
}
