/*
 * Wraps a key-value repository with a typed, lock-guarded in-memory cache. Get returns a cached
 * value or reads the stored text, parses it into the requested type and caches it; Set updates the
 * cache, writes through with the repository call that matches the value's runtime type, then
 * raises PreferenceChanged. Section views such as General, Speech and PIDs are thin wrappers
 * created on each access.
 */
using System.Globalization;
using Newtonsoft.Json;
using OCTech.OBD2.Units;

namespace OCTech.Utilities.Settings;

public interface IPreferenceRepository
{
    string? GetString(string preferenceSection);

    void SetString(string preferenceSection, string value);

    void SetInt(string preferenceSection, int value);

    void SetBool(string preferenceSection, bool value);
}

public partial class Preferences
{
    readonly IPreferenceRepository repository;
    /// <summary>
    /// Holds parsed values per key, including defaults for keys the repository lacks, so later
    /// reads of a key skip the repository.
    /// </summary>
    readonly Dictionary<string, object?> cache = new();

    public Preferences(IPreferenceRepository repository) => this.repository = repository;

    public PIDPreferences PIDs => new(this);

    public GeneralPreferences General => new(this);

    public SpeechPreferences Speech => new(this);

    public static UnitCategory[] UnitCategories { get; } =
        [UnitCategory.Temperature, UnitCategory.Pressure, UnitCategory.Speed, UnitCategory.Distance, UnitCategory.Volume, UnitCategory.VolumeFlow, UnitCategory.MassFlow];

    /// <summary>
    /// Starts from the metric system and swaps in each listed category's stored unit whose symbol
    /// matches; categories with no match keep the metric unit.
    /// </summary>
    public UnitSystem UnitSystem
    {
        get
        {
            var system = UnitSystem.Metric;
            foreach (var category in UnitCategories)
            {
                if (Unit.All.FirstOrDefault(u => u.Category == category && u.Symbol == Get<string?>("Unit." + category, null)) is { } unit)
                    system.SetUnit(category, unit);
            }

            return system;
        }
    }

    /// <summary>
    /// Writes the cache, not the repository, so only keys read or set in this session appear in the
    /// file.
    /// </summary>
    public Task To(string folder)
    {
        lock (cache)
        {
            return File.WriteAllTextAsync(Path.Combine(folder, "settings.json"), JsonConvert.SerializeObject(cache, Formatting.Indented));
        }
    }

    public event EventHandler<string>? PreferenceChanged;

    public T Get<T>(string key, T defaultValue = default!)
    {
        lock (cache)
        {
            if (cache.TryGetValue(key, out var cached))
            {
                // A cached value of another type, e.g. an int cached for a key now read as string,
                // returns the caller's default instead of throwing.
                return cached is T typed ? typed : defaultValue;
            }
        }

        var text = repository.GetString(key);
        // A missing key caches the default, so a later Get with a different default still returns
        // the first one.
        var value = text == null ? defaultValue : Parse<T>(text);
        lock (cache)
        {
            cache[key] = value;
        }

        return value;
    }

    public void Set<T>(string key, T value)
    {
        lock (cache)
        {
            // Setting an equal value does nothing: no write and no event.
            if (cache.TryGetValue(key, out var old) && Equals(old, value))
            {
                return;
            }

            cache[key] = value;
        }

        switch (value)
        {
            case bool flag:
                repository.SetBool(key, flag);
                break;
            case int number:
                repository.SetInt(key, number);
                break;
            // Enums must be matched before IFormattable, which they also implement, so they are
            // stored as integers that Parse reads back through int.Parse.
            case Enum enumValue:
                repository.SetInt(key, Convert.ToInt32(enumValue, CultureInfo.InvariantCulture));
                break;
            case string text:
                repository.SetString(key, text);
                break;
            case IFormattable formattable:
                // Invariant culture keeps 1.5 as "1.5" in every locale, so Parse can read it back.
                repository.SetString(key, formattable.ToString(null, CultureInfo.InvariantCulture));
                break;
            default:
                repository.SetString(key, JsonConvert.SerializeObject(value));
                break;
        }

        PreferenceChanged?.Invoke(this, key);
    }

    static T Parse<T>(string text)
    {
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (type == typeof(string))
        {
            return (T)(object)text;
        }

        if (type.IsEnum)
        {
            return (T)Enum.ToObject(type, int.Parse(text, CultureInfo.InvariantCulture));
        }

        if (typeof(IConvertible).IsAssignableFrom(type))
        {
            return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        return JsonConvert.DeserializeObject<T>(text)!;
    }
}

public enum MapDisplayMode { Street, Satellite, Hybrid }

public sealed class PIDPreferences(Preferences preferences)
{
    public List<string> LoggedPIDs
    {
        get => preferences.Get<List<string>?>(nameof(LoggedPIDs)) ?? ["010C", "010D", "0105", "0104", "015E"];
        set => preferences.Set(nameof(LoggedPIDs), value);
    }

    public bool AutoSaveLog { get => preferences.Get(nameof(AutoSaveLog), true); set => preferences.Set(nameof(AutoSaveLog), value); }
}
