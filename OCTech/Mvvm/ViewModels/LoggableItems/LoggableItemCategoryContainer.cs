using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.PIDs;

namespace OCTech.Mvvm.ViewModels.LoggableItems;

/// <summary>
/// The groups that loggable items are listed in.
/// </summary>
public enum LoggableItemCategory
{
    /// <summary>The PIDs and commands that can be logged.</summary>
    [Description("Loggable PIDs & Commands")]
    PidsAndCommands,
}

/// <summary>
/// Names the categories.
/// </summary>
public static class LoggableItemCategoryExtensions
{
    /// <summary>Gets the name of a category: its Description attribute.</summary>
    public static string Description(this LoggableItemCategory category) =>
        typeof(LoggableItemCategory).GetField(category.ToString())!.GetCustomAttribute<DescriptionAttribute>()!.Description;
}

/// <summary>
/// A loggable item in a selection list.
/// </summary>
public class LoggableItemOption(LoggableItem item) : ObservableObject
{
    bool isSelected;

    /// <summary>Gets the item.</summary>
    public LoggableItem Item { get; } = item;

    /// <summary>Gets the name shown.</summary>
    public string DisplayName => Item.DisplayName;

    /// <summary>Gets or sets a value indicating whether the item is selected.</summary>
    public bool IsSelected
    {
        get => isSelected;
        set => SetProperty(ref isSelected, value);
    }
}

/// <summary>Items that a dashboard shows as a picture, a graph, a gauge, text, a linear progress bar or a circular health bar.</summary>
public class PictureOption(LoggableItem item) : LoggableItemOption(item);

/// <inheritdoc cref="PictureOption"/>
public class GraphOption(LoggableItem item) : LoggableItemOption(item);

/// <inheritdoc cref="PictureOption"/>
public class GaugeOption(LoggableItem item) : LoggableItemOption(item);

/// <inheritdoc cref="PictureOption"/>
public class TextOption(LoggableItem item) : LoggableItemOption(item);

/// <inheritdoc cref="PictureOption"/>
public class ProgressBarOption(LoggableItem item) : LoggableItemOption(item);

/// <inheritdoc cref="PictureOption"/>
public class UICircularProgressBarOption(LoggableItem item) : LoggableItemOption(item);

/// <summary>
/// The items of one category, the view that lists them, and the selection rules: with single selection, selecting an item deselects the others.
/// </summary>
public class LoggableItemCategoryContainer
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LoggableItemCategoryContainer"/> class.
    /// </summary>
    public LoggableItemCategoryContainer(LoggableItemCategory category, IEnumerable<LoggableItemOption> items, bool isSingleSelection)
    {
        Category = category;
        Items = [.. items];
        foreach (var item in Items)
        {
            item.PropertyChanged += (sender, e) =>
            {
                if (isSingleSelection && item.IsSelected && e.PropertyName == nameof(LoggableItemOption.IsSelected))
                {
                    Items.Where(other => other != item).ToList().ForEach(other => other.IsSelected = false);
                    SingleItemSelected?.Invoke(this, item);
                }
            };
        }
    }

    /// <summary>Raised when the user selects the item of a single selection.</summary>
    public event EventHandler<LoggableItemOption>? SingleItemSelected;

    /// <summary>Gets the category.</summary>
    public LoggableItemCategory Category { get; }

    /// <summary>Gets the items.</summary>
    public ObservableCollection<LoggableItemOption> Items { get; }

    /// <summary>Gets or sets the view that lists the items.</summary>
    public View? Selector { get; set; }

    /// <summary>Toggles an item; without one, toggles each item.</summary>
    public Task ToggleSelection(object? item)
    {
        foreach (var option in item is LoggableItemOption one ? [one] : Items.ToList())
        {
            option.IsSelected = !option.IsSelected;
        }

        return Task.CompletedTask;
    }

    /// <summary>Selects or deselects every item; without a forced state, selects all unless all are selected.</summary>
    public Task ToggleAllSelected(bool? forcedState = null)
    {
        var state = forcedState ?? !Items.All(i => i.IsSelected);
        Items.ToList().ForEach(i => i.IsSelected = state);
        return Task.CompletedTask;
    }

    /// <summary>Selects the items of a type, or deselects them when all are selected.</summary>
    public void ToggleAllSelectedOfType(Type type)
    {
        var ofType = Items.Where(type.IsInstanceOfType).ToList();
        var state = !ofType.All(i => i.IsSelected);
        ofType.ForEach(i => i.IsSelected = state);
    }
}
