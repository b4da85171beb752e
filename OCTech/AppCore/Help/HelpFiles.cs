/*
 * Builds help categories and topics from a locale folder tree on disk.
 */
namespace OCTech.AppCore.Help;

public static class HelpFile
{
    public const string DefaultLocale = "en";
}

public sealed record HelpTopic(string Title, string FilePath);

public sealed record HelpFileCategory(string Name, HelpTopic[] Topics)
{
    /// <summary>
    /// Reads only the first locale whose folder exists, e.g. ["de","en"] with only root/en present
    /// reads en, and none gives an empty array. Sorted subfolders become categories, and sorted
    /// files become topics titled without extension unless excluded.
    /// </summary>
    public static HelpFileCategory[] GetTopicsFromLanguageFiles(string root, string[] locales, string[] excludedTopics) =>
        [.. locales.Select(locale => Path.Combine(root, locale)).Where(Directory.Exists).Take(1).SelectMany(Directory.GetDirectories).Order()
            .Select(folder => new HelpFileCategory(Path.GetFileName(folder), [.. Directory.GetFiles(folder).Order()
                .Select(file => new HelpTopic(Path.GetFileNameWithoutExtension(file), file)).Where(topic => !excludedTopics.Contains(topic.Title))]))];
}
