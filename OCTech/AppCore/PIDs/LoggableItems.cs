namespace OCTech.AppCore.PIDs;

/// <summary>
/// A value that can be logged or shown: a PID or a computed item.
/// </summary>
public class LoggableItem
{
    /// <summary>Gets or sets the name shown.</summary>
    public string DisplayName { get; set; } = string.Empty;

    /// <inheritdoc />
    public override string ToString() => DisplayName;
}

/// <summary>
/// Which items the PID selector offers.
/// </summary>
public class LoggableItemSelectionOptions
{
    /// <summary>Gets the items offered; the standard PIDs when none are given.</summary>
    public IReadOnlyList<LoggableItem>? Items { get; init; }
}

/// <summary>
/// The items the user chose in the PID selector.
/// </summary>
public interface ILoggableItemSelectionResult
{
    /// <summary>Gets the chosen items.</summary>
    IReadOnlyList<LoggableItem> SelectedItems { get; }
}
