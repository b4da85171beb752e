/*
 * Small building blocks for option lists and name-detail rows: selectable items with change
 * notification, keyed options, a count-to-boolean converter, row and group models, a template
 * selector that chooses by row type, and a color lookup backed by application resources.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.Core.Primitives;

public class SingleOptionItem : ObservableObject
{
    bool isSelected;

    public string Title { get; set; } = string.Empty;

    public string? Detail { get; set; }

    public bool IsSelected
    {
        get => isSelected;
        // Only IsSelected raises change notification; Title and Detail are plain properties.
        set => SetProperty(ref isSelected, value);
    }

    public string Name => Title;

    public string? Description => Detail;

    public override string ToString() => Title;
}

public class MultipleOptionItem : SingleOptionItem
{
}

public sealed record KeyValueOption(string Key, string Title)
{
    public override string ToString() => Title;
}

public interface IGroupableItem
{
    string GroupName { get; }
}

public sealed class SelectableItemsToBooleanValueConverter : IValueConverter
{
    /// <summary>
    /// True only for an int above zero; any other value, null included, gives false.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => value is int count && count > 0;

    /// <summary>
    /// One-way only: converting back throws.
    /// </summary>
    public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
}

public enum NameDetailsRowType
{
    Default,

    Folder,

    Image,
}

public class NameDetails
{
    /// <summary>
    /// Returns the instance itself, so a binding to Value yields the row.
    /// </summary>
    public NameDetails Value => this;

    public string? GroupingName { get; init; }

    public string? FixedName { get; init; }

    public string? FixedValue { get; init; }

    public Lazy<ImageSource?>? MainImageSource { get; init; }

    public byte[]? ImageData { get; init; }

    public NameDetailsRowType RowType { get; init; }
}

public class NameDetailsGroup(IEnumerable<NameDetails> rows) : List<NameDetails>(rows)
{
    public NameDetailsGroup Value => this;

    public string? GroupHeader { get; init; }

    public string? GroupDescription { get; init; }

    public Lazy<ImageSource?>? ImageSource { get; init; }
}

public sealed class NameDetailsRowTemplateSelector : DataTemplateSelector
{
    public DataTemplate? FolderTemplate { get; set; }

    public DataTemplate? ImageTemplate { get; set; }

    public DataTemplate? DefaultTemplate { get; set; }

    /// <summary>
    /// Items that are not NameDetails fall to the default case, and a chosen template that was
    /// never set also falls back to DefaultTemplate.
    /// </summary>
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => (item as NameDetails)?.RowType switch
    {
        NameDetailsRowType.Folder => FolderTemplate,
        NameDetailsRowType.Image => ImageTemplate,
        _ => DefaultTemplate,
    } ?? DefaultTemplate!;
}

public sealed class PidColorConverter
{
    /// <summary>
    /// Returns the named application resource only when it is a Color; a missing resource, another
    /// type or no running application gives black.
    /// </summary>
    public object ConvertFromInvariantString(string name) =>
        Application.Current?.Resources.TryGetValue(name, out var value) == true && value is Color color ? color : Colors.Black;
}
