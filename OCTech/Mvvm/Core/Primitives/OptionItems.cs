using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.Core.Primitives;

/// <summary>
/// An item of a single-selection list.
/// </summary>
public class SingleOptionItem : ObservableObject
{
    bool isSelected;

    /// <summary>Gets or sets the item's title.</summary>
    public string Title { get; set; } = string.Empty;

    /// <summary>Gets or sets the item's details.</summary>
    public string? Detail { get; set; }

    /// <summary>Gets or sets a value indicating whether the item is selected.</summary>
    public bool IsSelected
    {
        get => isSelected;
        set => SetProperty(ref isSelected, value);
    }

    /// <inheritdoc />
    public override string ToString() => Title;
}

/// <summary>
/// An item of a multiple-selection list.
/// </summary>
public class MultipleOptionItem : SingleOptionItem
{
}

/// <summary>
/// An option of a list: the key it stands for and the title shown.
/// </summary>
public sealed record KeyValueOption(string Key, string Title)
{
    /// <inheritdoc />
    public override string ToString() => Title;
}

/// <summary>
/// An item of a list grouped by name.
/// </summary>
public interface IGroupableItem
{
    /// <summary>Gets the name of the item's group.</summary>
    string GroupName { get; }
}
