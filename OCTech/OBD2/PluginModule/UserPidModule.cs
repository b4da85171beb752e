/*
 * A named set of user PIDs that is saved and loaded as indented JSON through Newtonsoft.Json. Each
 * PID is built by its JSON constructor, so loading compiles every formula.
 */
using Newtonsoft.Json;
using OCTech.OBD2.Parameters;

namespace OCTech.OBD2.PluginModule;

public sealed class UserPidModule
{
    [JsonProperty("name")]
    public string Name { get; set; } = "";

    [JsonProperty("pids")]
    public List<AdvancedUserPID> Pids { get; } = [];

    public string ToJson() => JsonConvert.SerializeObject(this, Formatting.Indented);

    /// <summary>
    /// JSON that deserializes to null, such as the literal "null", is rejected instead of returning
    /// null.
    /// </summary>
    public static UserPidModule FromJson(string json) => JsonConvert.DeserializeObject<UserPidModule>(json) ?? throw new JsonException("Empty parameter set.");

    public Task SaveAsync(string path) => File.WriteAllTextAsync(path, ToJson());

    public static async Task<UserPidModule> LoadAsync(string path) => FromJson(await File.ReadAllTextAsync(path));
}
