using System.Collections;

namespace OBDFusion.Components;

/// <summary>
/// Where a snapshot item's value comes from.
/// </summary>
public enum PidSource
{
    /// <summary>A mode 01 parameter ID.</summary>
    ParameterId,
}

/// <summary>
/// A group of items under a header, that a grouping list expands or collapses.
/// </summary>
public sealed class ExpandableCollection : IEnumerable<ExpandableSnapshotItem>
{
    /// <summary>Gets or sets the group's header.</summary>
    public string Header { get; set; } = string.Empty;

    /// <summary>Gets the group's key, its header.</summary>
    public string Key => Header;

    /// <summary>Gets or sets the group's items.</summary>
    public List<ExpandableSnapshotItem> Items { get; set; } = [];

    /// <inheritdoc />
    public IEnumerator<ExpandableSnapshotItem> GetEnumerator() => Items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// An item of an <see cref="ExpandableCollection"/>: what it shows and where it comes from.
/// </summary>
public sealed class ExpandableSnapshotItem(object item, PidSource source)
{
    /// <summary>Gets where the item comes from.</summary>
    public PidSource Source => source;

    /// <inheritdoc />
    public override string ToString() => item.ToString() ?? string.Empty;
}
