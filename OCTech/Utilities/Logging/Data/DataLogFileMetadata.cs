namespace OCTech.Utilities.Logging.Data;

/// <summary>
/// A data-log file and what it holds.
/// </summary>
public class DataLogFileMetadata
{
    /// <summary>Gets the file's name.</summary>
    public string Name { get; protected set; } = string.Empty;
}
