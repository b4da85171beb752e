namespace OBDFusion.Views;

/// <summary>
/// IsSelected is read-write, so implementers must accept selection being set from outside.
/// </summary>
public interface ISegmentedViewItem
{
    /// <summary>
    ///     Gets the name.
    /// </summary>
    /// <value>
    ///     The name.
    /// </value>
    string Name { get; }

    /// <summary>
    ///     Gets or sets a value indicating whether this instance is selected.
    /// </summary>
    /// <value>
    ///     <c>true</c> if this instance is selected; otherwise, <c>false</c>.
    /// </value>
    bool IsSelected { get; set; }
}
