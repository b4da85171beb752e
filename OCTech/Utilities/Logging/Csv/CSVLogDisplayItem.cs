/*
 * Describes a CSV log file and reads it into a header and rows. Only files whose first line starts
 * with a quoted "Time", as LoggingManager writes them, are accepted.
 */
namespace OCTech.Utilities.Logging.Csv;

public class CSVLogDisplayItem
{
    public string Name { get; set; } = string.Empty;

    public string FullPath { get; set; } = string.Empty;

    public (string[] Columns, List<string[]> Rows) Read()
    {
        var lines = File.ReadAllLines(FullPath);
        if (lines.Length == 0 || !lines[0].StartsWith("\"Time\"", StringComparison.Ordinal))
        {
            throw new InvalidDataException($"{Name} is not an OBD Fusion CSV log.");
        }

        return (Fields(lines[0]), lines.Skip(1).Select(Fields).ToList());
    }

    /// <summary>
    /// Each match starts at the beginning of the line or after a comma, and is either a quoted
    /// field or a run of non-commas, with quotes trimmed. For example, "x,,y" gives x, an empty
    /// field and y.
    /// </summary>
    static string[] Fields(string line) =>
        System.Text.RegularExpressions.Regex.Matches(line, "(?<=^|,)(\"[^\"]*\"|[^,]*)").Select(m => m.Value.Trim('"')).ToArray();

    public override string ToString() => Name;
}
