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

    /// <summary>Gets the item's title, as the selector pages show it.</summary>
    public string Name => Title;

    /// <summary>Gets the item's details, as the selector pages show them.</summary>
    public string? Description => Detail;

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
/// Tells whether a list has items: true when the count is above zero.
/// </summary>
public sealed class SelectableItemsToBooleanValueConverter : IValueConverter
{
    /// <inheritdoc />
    public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => value is int count && count > 0;

    /// <inheritdoc />
    public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
}
