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

/// <summary>
/// How a row of a name and details list shows.
/// </summary>
public enum NameDetailsRowType
{
    /// <summary>A name with its details.</summary>
    Default,

    /// <summary>The picture of a folder.</summary>
    Folder,

    /// <summary>A picture.</summary>
    Image,
}

/// <summary>
/// A row of a name and details list: the group it belongs to, a name and its value, and a picture.
/// </summary>
public class NameDetails
{
    /// <summary>Gets the row itself, as the list templates bind it.</summary>
    public NameDetails Value => this;

    /// <summary>Gets or sets the name of the row's group.</summary>
    public string? GroupingName { get; init; }

    /// <summary>Gets or sets the name.</summary>
    public string? FixedName { get; init; }

    /// <summary>Gets or sets the value.</summary>
    public string? FixedValue { get; init; }

    /// <summary>Gets or sets the row's picture, made when it is first shown.</summary>
    public Lazy<ImageSource?>? MainImageSource { get; init; }

    /// <summary>Gets or sets the picture's data, when the row is a picture.</summary>
    public byte[]? ImageData { get; init; }

    /// <summary>Gets or sets how the row shows.</summary>
    public NameDetailsRowType RowType { get; init; }
}

/// <summary>
/// A group of name and details rows, under a header with a picture.
/// </summary>
public class NameDetailsGroup(IEnumerable<NameDetails> rows) : List<NameDetails>(rows)
{
    /// <summary>Gets the group itself, as the header template binds it.</summary>
    public NameDetailsGroup Value => this;

    /// <summary>Gets or sets the header.</summary>
    public string? GroupHeader { get; init; }

    /// <summary>Gets or sets the description under the header.</summary>
    public string? GroupDescription { get; init; }

    /// <summary>Gets or sets the header's picture, made when it is first shown.</summary>
    public Lazy<ImageSource?>? ImageSource { get; init; }
}

/// <summary>
/// Picks the template of a name and details row by its type.
/// </summary>
public sealed class NameDetailsRowTemplateSelector : DataTemplateSelector
{
    /// <summary>Gets or sets the template of folder rows.</summary>
    public DataTemplate? FolderTemplate { get; set; }

    /// <summary>Gets or sets the template of picture rows.</summary>
    public DataTemplate? ImageTemplate { get; set; }

    /// <summary>Gets or sets the template of the other rows.</summary>
    public DataTemplate? DefaultTemplate { get; set; }

    /// <inheritdoc />
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => (item as NameDetails)?.RowType switch
    {
        NameDetailsRowType.Folder => FolderTemplate,
        NameDetailsRowType.Image => ImageTemplate,
        _ => DefaultTemplate,
    } ?? DefaultTemplate!;
}

/// <summary>
/// Gets the colours of the app's resources by name, as the PID lists colour their text.
/// </summary>
public sealed class PidColorConverter
{
    /// <summary>Gets the colour of an app resource, or black when there is none.</summary>
    public object ConvertFromInvariantString(string name) =>
        Application.Current?.Resources.TryGetValue(name, out var value) == true && value is Color color ? color : Colors.Black;
}
