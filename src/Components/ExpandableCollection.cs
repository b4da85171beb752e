using System.Collections;

namespace OBDFusion.Components;

/// <summary>
/// Where a snapshot item's value comes from.
/// </summary>
public enum PidSource
{
    ParameterId,
}

/// <summary>
/// A group of items under a header, that a grouping list expands or collapses.
/// </summary>
public sealed class ExpandableCollection : IEnumerable<ExpandableSnapshotItem>
{
    public string Header { get; set; } = string.Empty;

    public string Key => Header;

    public List<ExpandableSnapshotItem> Items { get; set; } = [];

    public IEnumerator<ExpandableSnapshotItem> GetEnumerator() => Items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// An item of an <see cref="ExpandableCollection"/>: what it shows and where it comes from.
/// </summary>
public sealed class ExpandableSnapshotItem(object item, PidSource source)
{
    public PidSource Source => source;

    public override string ToString() => item.ToString() ?? string.Empty;
}
