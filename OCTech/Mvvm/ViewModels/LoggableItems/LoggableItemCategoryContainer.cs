/*
 * Wraps loggable items in selectable option view models and groups them under a category for a
 * picker. Each LoggableItemOption carries an IsSelected flag that raises change notifications. The
 * container subscribes to every option when it is built. In single-selection mode it turns the
 * selection of one option into deselection of the others plus a SingleItemSelected event. The
 * toggle methods flip selection for one option, for all options, or for every option of a given
 * type.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.PIDs;

namespace OCTech.Mvvm.ViewModels.LoggableItems;

public enum LoggableItemCategory
{
    [Description("Loggable PIDs & Commands")]
    PidsAndCommands,
}

public static class LoggableItemCategoryExtensions
{
    /// <summary>
    /// Finds the enum field by name through reflection and returns the text of its
    /// DescriptionAttribute, e.g. PidsAndCommands gives "Loggable PIDs &amp; Commands".
    /// </summary>
    public static string Description(this LoggableItemCategory category) =>
        typeof(LoggableItemCategory).GetField(category.ToString())!.GetCustomAttribute<DescriptionAttribute>()!.Description;
}

public class LoggableItemOption(LoggableItem item) : ObservableObject
{
    bool isSelected;

    public LoggableItem Item { get; } = item;

    public string DisplayName => Item.DisplayName;

    public bool IsSelected
    {
        get => isSelected;
        set => SetProperty(ref isSelected, value);
    }
}

public class PictureOption(LoggableItem item) : LoggableItemOption(item);

public class GraphOption(LoggableItem item) : LoggableItemOption(item);

public class GaugeOption(LoggableItem item) : LoggableItemOption(item);

public class TextOption(LoggableItem item) : LoggableItemOption(item);

public class ProgressBarOption(LoggableItem item) : LoggableItemOption(item);

public class UICircularProgressBarOption(LoggableItem item) : LoggableItemOption(item);

public class LoggableItemCategoryContainer
{
    public LoggableItemCategoryContainer(LoggableItemCategory category, IEnumerable<LoggableItemOption> items, bool isSingleSelection)
    {
        Category = category;
        // Copies the items once, so options added to Items later get no selection handler.
        Items = [.. items];
        foreach (var item in Items)
        {
            item.PropertyChanged += (sender, e) =>
            {
                // Reacts only when an option becomes selected, so the deselections below, which
                // set IsSelected to false, never re-enter this branch.
                if (isSingleSelection && item.IsSelected && e.PropertyName == nameof(LoggableItemOption.IsSelected))
                {
                    Items.Where(other => other != item).ToList().ForEach(other => other.IsSelected = false);
                    SingleItemSelected?.Invoke(this, item);
                }
            };
        }
    }

    public event EventHandler<LoggableItemOption>? SingleItemSelected;

    public LoggableItemCategory Category { get; }

    public ObservableCollection<LoggableItemOption> Items { get; }

    public View? Selector { get; set; }

    public Task ToggleSelection(object? item)
    {
        // A single option toggles only that option; any other argument, including null, inverts
        // each option's own flag instead of setting one common state.
        foreach (var option in item is LoggableItemOption one ? [one] : Items.ToList())
        {
            option.IsSelected = !option.IsSelected;
        }

        return Task.CompletedTask;
    }

    public Task ToggleAllSelected(bool? forcedState = null)
    {
        // With no forced state, selects all unless all are already selected, in which case it
        // clears all; an empty list counts as all selected and gives false.
        var state = forcedState ?? !Items.All(i => i.IsSelected);
        Items.ToList().ForEach(i => i.IsSelected = state);
        return Task.CompletedTask;
    }

    public void ToggleAllSelectedOfType(Type type)
    {
        // Matches by runtime type, so subclasses of the given type count too; the state rule is
        // the same as in ToggleAllSelected, applied only to the matching options.
        var ofType = Items.Where(type.IsInstanceOfType).ToList();
        var state = !ofType.All(i => i.IsSelected);
        ofType.ForEach(i => i.IsSelected = state);
    }
}
