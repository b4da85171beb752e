namespace OCTech.AppCore.Help;

/// <summary>
/// The help files shipped with the app: one folder per locale, one folder per category, one file per topic.
/// </summary>
public static class HelpFile
{
    /// <summary>The locale whose help is shown when no other is found.</summary>
    public const string DefaultLocale = "en";
}

/// <summary>
/// A help topic: its title and the file that holds it.
/// </summary>
public sealed record HelpTopic(string Title, string FilePath)
{
    /// <inheritdoc />
    public override string ToString() => Title;
}

/// <summary>
/// A category of help topics.
/// </summary>
public sealed record HelpFileCategory(string Name, HelpTopic[] Topics)
{
    /// <summary>Reads the categories and topics of the first locale folder under <paramref name="root"/> that exists, leaving out the excluded topics.</summary>
    public static HelpFileCategory[] GetTopicsFromLanguageFiles(string root, string[] locales, string[] excludedTopics) =>
        locales.Select(locale => Path.Combine(root, locale)).Where(Directory.Exists).Take(1)
            .SelectMany(folder => Directory.GetDirectories(folder).Order())
            .Select(folder => new HelpFileCategory(Path.GetFileName(folder), [.. Directory.GetFiles(folder).Order()
                .Select(file => new HelpTopic(Path.GetFileNameWithoutExtension(file), file)).Where(topic => !excludedTopics.Contains(topic.Title))]))
            .ToArray();
}
