using CommunityToolkit.Mvvm.ComponentModel;

namespace OCTech.Mvvm.Core.Primitives;

/// <summary>An item of a single-selection list.</summary>
public class SingleOptionItem : ObservableObject
{
    bool isSelected;

    public string Title { get; set; } = string.Empty;

    public string? Detail { get; set; }

    public bool IsSelected
    {
        get => isSelected;
        set => SetProperty(ref isSelected, value);
    }

    public string Name => Title;

    public string? Description => Detail;

    public override string ToString() => Title;
}

/// <summary>An item of a multiple-selection list.</summary>
public class MultipleOptionItem : SingleOptionItem
{
}

/// <summary>An option of a list: the key it stands for and the title shown.</summary>
public sealed record KeyValueOption(string Key, string Title)
{
    public override string ToString() => Title;
}

/// <summary>An item of a list grouped by name.</summary>
public interface IGroupableItem
{
    string GroupName { get; }
}

/// <summary>Tells whether a list has items: true when the count is above zero.</summary>
public sealed class SelectableItemsToBooleanValueConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => value is int count && count > 0;

    public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
}

/// <summary>How a row of a name and details list shows.</summary>
public enum NameDetailsRowType
{
    Default,

    Folder,

    Image,
}

/// <summary>A row of a name and details list: the group it belongs to, a name and its value, and a picture.</summary>
public class NameDetails
{
    public NameDetails Value => this;

    public string? GroupingName { get; init; }

    public string? FixedName { get; init; }

    public string? FixedValue { get; init; }

    public Lazy<ImageSource?>? MainImageSource { get; init; }

    public byte[]? ImageData { get; init; }

    public NameDetailsRowType RowType { get; init; }
}

/// <summary>A group of name and details rows, under a header with a picture.</summary>
public class NameDetailsGroup(IEnumerable<NameDetails> rows) : List<NameDetails>(rows)
{
    public NameDetailsGroup Value => this;

    public string? GroupHeader { get; init; }

    public string? GroupDescription { get; init; }

    public Lazy<ImageSource?>? ImageSource { get; init; }
}

/// <summary>Picks the template of a name and details row by its type.</summary>
public sealed class NameDetailsRowTemplateSelector : DataTemplateSelector
{
    public DataTemplate? FolderTemplate { get; set; }

    public DataTemplate? ImageTemplate { get; set; }

    public DataTemplate? DefaultTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container) => (item as NameDetails)?.RowType switch
    {
        NameDetailsRowType.Folder => FolderTemplate,
        NameDetailsRowType.Image => ImageTemplate,
        _ => DefaultTemplate,
    } ?? DefaultTemplate!;
}

/// <summary>Gets the colours of the app's resources by name, as the PID lists colour their text.</summary>
public sealed class PidColorConverter
{
    public object ConvertFromInvariantString(string name) =>
        Application.Current?.Resources.TryGetValue(name, out var value) == true && value is Color color ? color : Colors.Black;
}
