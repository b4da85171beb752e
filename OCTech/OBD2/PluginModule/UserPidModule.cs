using Newtonsoft.Json;
using OCTech.OBD2.Parameters;

namespace OCTech.OBD2.PluginModule;

/// <summary>A named set of user-defined parameters that can be saved, shared and loaded as JSON.</summary>
public sealed class UserPidModule
{
    /// <summary>Gets or sets the set's name.</summary>
    [JsonProperty("name")]
    public string Name { get; set; } = "";

    /// <summary>Gets the parameters.</summary>
    [JsonProperty("pids")]
    public List<AdvancedUserPID> Pids { get; } = [];

    /// <summary>Writes the set as JSON.</summary>
    public string ToJson() => JsonConvert.SerializeObject(this, Formatting.Indented);

    /// <summary>Reads a set from JSON.</summary>
    /// <exception cref="JsonException">The text is not a parameter set.</exception>
    /// <exception cref="FormatException">A parameter's formula is not valid.</exception>
    public static UserPidModule FromJson(string json) => JsonConvert.DeserializeObject<UserPidModule>(json) ?? throw new JsonException("Empty parameter set.");

    /// <summary>Saves the set to a file.</summary>
    public Task SaveAsync(string path) => File.WriteAllTextAsync(path, ToJson());

    /// <summary>Loads a set from a file.</summary>
    public static async Task<UserPidModule> LoadAsync(string path) => FromJson(await File.ReadAllTextAsync(path));
}
