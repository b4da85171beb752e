namespace OCTech.Utilities.Logging.Csv;

/// <summary>
/// A CSV log file as the log list shows it.
/// </summary>
public class CSVLogDisplayItem
{
    /// <summary>Gets or sets the file's name.</summary>
    public string Name { get; set; } = string.Empty;
}
