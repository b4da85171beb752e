/*
 * Stores a memo and an explanation per trouble code in one JSON file in the app data folder, keyed
 * by the code in upper case. Each call reads the whole file. SaveAsync rewrites the file under a
 * one-slot semaphore, so concurrent saves do not drop each other's entries.
 */
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using OCTech.OBD2.TroubleCodes;

namespace OCTech.Utilities.SavedCodes;

public static class SavedTroubleCodes
{
    static readonly SemaphoreSlim Gate = new(1, 1);

    static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "TroubleCodeMemos.json");

    public static (string Memo, string Explanation) Get(string code) =>
        Load().TryGetValue(code.ToUpperInvariant(), out var saved) ? saved : (string.Empty, string.Empty);

    public static async Task SaveAsync(string code, string memo, string explanation)
    {
        await Gate.WaitAsync();
        try
        {
            var all = Load();
            all[code.ToUpperInvariant()] = (memo, explanation);
            await File.WriteAllTextAsync(FilePath, JsonConvert.SerializeObject(all));
        }
        finally
        {
            Gate.Release();
        }
    }

    /// <summary>
    /// The first item is the code with its description; memo and explanation follow only when they
    /// are non-empty or when includeEmpty is set. The work is synchronous and returned as a
    /// completed task.
    /// </summary>
    public static Task<IReadOnlyList<SelfHelpItem>> GetEnthusiastSelfHelpDashboardItems(string code, string assignedTo, bool includeEmpty)
    {
        var (memo, explanation) = Get(code);
        var items = new List<SelfHelpItem> { new(assignedTo, code, TroubleCodeDescriptions.Describe(code)) };
        if (includeEmpty || memo.Length > 0) items.Add(new(assignedTo, "Memo", memo));
        if (includeEmpty || explanation.Length > 0) items.Add(new(assignedTo, "Explanation", explanation));
        return Task.FromResult<IReadOnlyList<SelfHelpItem>>(items);
    }

    static Dictionary<string, (string Memo, string Explanation)> Load() =>
        File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, (string, string)>>(File.ReadAllText(FilePath)) ?? [] : [];
}

public sealed record SelfHelpItem(string GroupingName, string FixedName, string FixedValue);
