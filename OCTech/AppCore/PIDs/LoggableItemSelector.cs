/*
 * Builds the option container behind a PID picker and reads the chosen items back out of it.
 */
using CommunityToolkit.Mvvm.Messaging;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.LoggableItems;
using OCTech.OBD2.PIDs;

namespace OCTech.AppCore.PIDs;

public sealed class LoggableItemSelector
{
    public LoggableItemSelector(bool isSingleSelection, LoggableItemSelectionOptions options, Func<LoggableItem, bool> isItemSelected, INavigationService navigationService, IMessenger messenger)
    {
        IsSingleSelection = isSingleSelection;
        // Without supplied items, it lists every standard PID whose Id is not a multiple of 0x20,
        // so 0x00, 0x20 and 0x40 are left out while 0x0C stays.
        var items = options.Items ?? [.. StandardPIDs.All.Where(p => p.Id % 0x20 != 0).Select(p => new LoggableItem { DisplayName = p.Name, Parameter = p })];
        Container = new(LoggableItemCategory.PidsAndCommands, items.Select(i => new LoggableItemOption(i) { IsSelected = isItemSelected(i) }), isSingleSelection);
        // When the container reports a single selected item, the current page is popped.
        Container.SingleItemSelected += async (_, _) => await navigationService.PopAsync();
    }

    public bool IsSingleSelection { get; }

    public LoggableItemCategoryContainer Container { get; }

    public bool ShowFooter { get; set; }

    /// <summary>
    /// Rebuilt on each read from the options that are currently selected.
    /// </summary>
    public ILoggableItemSelectionResult SelectionResult => new Result([.. Container.Items.Where(i => i.IsSelected).Select(i => i.Item)]);

    sealed record Result(IReadOnlyList<LoggableItem> SelectedItems) : ILoggableItemSelectionResult;
}
