namespace OCTech.MAUI.AppCore;

/// <summary>Reads the app's stored settings by key.</summary>
public static class Settings
{
    public static bool HasValue(string key) => Microsoft.Maui.Storage.Preferences.Default.ContainsKey(key);

    public static T Get<T>(string key, T defaultValue) => Microsoft.Maui.Storage.Preferences.Default.Get(key, defaultValue);
}

/// <summary>The keys of the adapter and diagnostic settings.</summary>
public sealed class ObdPreferences
{
    public bool DebugMode { get; set; }
}

/// <summary>The services the platform code reaches without dependency injection.</summary>
public static class AppServices
{
    public static bool IsInitialized => Logger != null;

    public static IEventLogger? Logger { get; set; }
}

/// <summary>Records named events with their properties.</summary>
public interface IEventLogger
{
    Task LogEventAsync(string eventName, EventProperties properties);
}

/// <summary>The properties of a logged event and when it happened.</summary>
public sealed class EventProperties(DateTime time) : Dictionary<string, string>
{
    public DateTime Time { get; } = time;
}
