/*
 * Opens a data log written by LoggingManager. The first line is a JSON array of column
 * descriptions, and each later line is one JSON entry holding a time and values. The constructor
 * reads only the first line; Entries reads and parses the rest on first access and caches them.
 */
using Newtonsoft.Json;
using OCTech.AppCore.Services;

namespace OCTech.Utilities.Logging.Data;

public class DataLogFileMetadata
{
    public const string Extension = ".obdlog";

    IReadOnlyList<DataLogEntry>? entries;

    public DataLogFileMetadata(string path, IErrorService? errorService, IMainThreadService? mainThreadService)
    {
        LogFileMetadata = new LogFileMetadata(path);
        Name = Path.GetFileNameWithoutExtension(path);
        // Throws InvalidDataException for an empty or non-JSON first line, which
        // LoggingManager.TryOpen relies on to skip the file.
        using var reader = File.OpenText(path);
        Items = Parse<List<DataLogItem>>(reader.ReadLine());
    }

    public string Name { get; protected set; } = string.Empty;

    public LogFileMetadata LogFileMetadata { get; }

    public IReadOnlyList<DataLogItem> Items { get; }

    public IReadOnlyList<DataLogEntry> Entries => entries ??= File.ReadLines(LogFileMetadata.FullPath).Skip(1).Select(Parse<DataLogEntry>).ToList();

    static T Parse<T>(string? line)
    {
        try
        {
            // An empty file gives a null line, which is parsed as empty text and reported as an
            // empty log.
            return JsonConvert.DeserializeObject<T>(line ?? string.Empty) ?? throw new InvalidDataException("The data log is empty.");
        }
        catch (JsonException e)
        {
            throw new InvalidDataException("The file is not a data log: " + e.Message, e);
        }
    }

    public override string ToString() => Name;
}

public sealed record LogFileMetadata(string FullPath);

public sealed record DataLogItem(string Key, string Name, string Unit)
{
    /// <summary>
    /// With no unit, only the name is shown; otherwise the unit follows, as in "Speed (km/h)".
    /// </summary>
    public override string ToString() => Unit.Length == 0 ? Name : $"{Name} ({Unit})";
}

/// <summary>
/// V holds only the values present in that row, keyed by column Key.
/// </summary>
public sealed record DataLogEntry(DateTime T, Dictionary<string, double> V);
