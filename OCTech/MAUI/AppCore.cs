namespace OCTech.MAUI.AppCore;

/// <summary>
/// Reads the app's stored settings by key.
/// </summary>
public static class Settings
{
    /// <summary>Gets a value indicating whether a value is stored under <paramref name="key"/>.</summary>
    public static bool HasValue(string key) => Microsoft.Maui.Storage.Preferences.Default.ContainsKey(key);

    /// <summary>Gets the value stored under <paramref name="key"/>, or <paramref name="defaultValue"/>.</summary>
    public static T Get<T>(string key, T defaultValue) => Microsoft.Maui.Storage.Preferences.Default.Get(key, defaultValue);
}

/// <summary>
/// The keys of the adapter and diagnostic settings.
/// </summary>
public sealed class ObdPreferences
{
    /// <summary>Gets or sets a value indicating whether diagnostic events are logged.</summary>
    public bool DebugMode { get; set; }
}

/// <summary>
/// The services the platform code reaches without dependency injection.
/// </summary>
public static class AppServices
{
    /// <summary>Gets a value indicating whether the services are set.</summary>
    public static bool IsInitialized => Logger != null;

    /// <summary>Gets or sets the event log.</summary>
    public static IEventLogger? Logger { get; set; }
}

/// <summary>
/// Records named events with their properties.
/// </summary>
public interface IEventLogger
{
    /// <summary>Records an event.</summary>
    Task LogEventAsync(string eventName, EventProperties properties);
}

/// <summary>
/// The properties of a logged event and when it happened.
/// </summary>
public sealed class EventProperties(DateTime time) : Dictionary<string, string>
{
    /// <summary>Gets when the event happened.</summary>
    public DateTime Time { get; } = time;
}
