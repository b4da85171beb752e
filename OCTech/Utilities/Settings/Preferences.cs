using System.Globalization;
using Newtonsoft.Json;

namespace OCTech.Utilities.Settings;

/// <summary>
/// Stores the values of a preference store, one key a value.
/// </summary>
public interface IPreferenceRepository
{
    /// <summary>Gets the stored text of a key, or null.</summary>
    string? GetString(string preferenceSection);

    /// <summary>Stores a text.</summary>
    void SetString(string preferenceSection, string value);

    /// <summary>Stores a whole number.</summary>
    void SetInt(string preferenceSection, int value);

    /// <summary>Stores a flag.</summary>
    void SetBool(string preferenceSection, bool value);
}

/// <summary>
/// The app's settings: typed values by key, kept in memory and written through an <see cref="IPreferenceRepository"/>.
/// </summary>
public partial class Preferences
{
    readonly IPreferenceRepository repository;
    readonly Dictionary<string, object?> cache = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="Preferences"/> class.
    /// </summary>
    public Preferences(IPreferenceRepository repository) => this.repository = repository;

    /// <summary>Raised after a value changes, with its key.</summary>
    public event EventHandler<string>? PreferenceChanged;

    /// <summary>Gets the value of a key, or <paramref name="defaultValue"/> when none is stored.</summary>
    public T Get<T>(string key, T defaultValue = default!)
    {
        lock (cache)
        {
            if (cache.TryGetValue(key, out var cached))
            {
                return cached is T typed ? typed : defaultValue;
            }
        }

        var text = repository.GetString(key);
        var value = text == null ? defaultValue : Parse<T>(text);
        lock (cache)
        {
            cache[key] = value;
        }

        return value;
    }

    /// <summary>Stores the value of a key.</summary>
    public void Set<T>(string key, T value)
    {
        lock (cache)
        {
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
            case Enum enumValue:
                repository.SetInt(key, Convert.ToInt32(enumValue, CultureInfo.InvariantCulture));
                break;
            case string text:
                repository.SetString(key, text);
                break;
            case IFormattable formattable:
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

/// <summary>How a map shows.</summary>
public enum MapDisplayMode { Street, Satellite, Hybrid }
