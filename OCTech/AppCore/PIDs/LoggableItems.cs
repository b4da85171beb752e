using OCTech.AppCore.Services;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Units;

namespace OCTech.AppCore.PIDs;

/// <summary>
/// A value that can be logged or shown: a PID or a computed item.
/// </summary>
public class LoggableItem
{
    /// <summary>Gets or sets the name shown.</summary>
    public string DisplayName { get; set; } = string.Empty;

    /// <summary>Gets or sets the parameter read for the item.</summary>
    public PID? Parameter { get; set; }

    /// <summary>Gets the name shown: the name given, else the parameter's.</summary>
    public string GetDisplayName(UnitSystem unitSystem, bool isLongTitle) =>
        !string.IsNullOrEmpty(DisplayName) ? DisplayName : isLongTitle && Parameter != null ? Parameter.ToString() : Parameter?.Name ?? string.Empty;

    /// <summary>Gets the unit the item is shown in.</summary>
    public Unit GetUnits(UnitSystem unitSystem) => Parameter == null ? Unit.None : unitSystem[Parameter.BaseUnit.Category] ?? Parameter.BaseUnit;

    /// <inheritdoc />
    public override string ToString() => DisplayName;
}

/// <summary>
/// Names units.
/// </summary>
public static class UnitNameExtensions
{
    /// <summary>Gets the unit's long name or symbol.</summary>
    public static string GetName(this Unit unit, bool isLongName, bool isUptimeUnit, bool isAlwaysPlural) => isLongName ? unit.Name : unit.Symbol;
}

/// <summary>
/// Which items the PID selector offers.
/// </summary>
public class LoggableItemSelectionOptions
{
    /// <summary>Gets or sets a value indicating whether the user's own PIDs are offered.</summary>
    public bool IncludeCustomPidsGroup { get; set; } = true;
}

/// <summary>
/// The items the user chose in the PID selector.
/// </summary>
public interface ILoggableItemSelectionResult
{
    /// <summary>Gets the chosen items.</summary>
    IReadOnlyList<LoggableItem> SelectedItems { get; }
}

/// <summary>
/// The items the user chose in the PID picker.
/// </summary>
public abstract class LoggableItemSelectionResult(IReadOnlyList<LoggableItem> items) : ILoggableItemSelectionResult
{
    /// <inheritdoc />
    public IReadOnlyList<LoggableItem> SelectedItems { get; } = items;

    /// <summary>Gets the chosen items.</summary>
    public IReadOnlyList<LoggableItem> LoggableItems => SelectedItems;

    /// <summary>Gets the first chosen item, or null.</summary>
    public LoggableItem? LoggableItem => SelectedItems.FirstOrDefault();
}

/// <summary>
/// The items the user chose from the PID list.
/// </summary>
public sealed class LoggableItemSelectionNewResult(IReadOnlyList<LoggableItem> items) : LoggableItemSelectionResult(items);

/// <summary>
/// The items the user chose again from the recently chosen ones.
/// </summary>
public sealed class LoggableItemSelectionHistoryResult(IReadOnlyList<LoggableItem> items) : LoggableItemSelectionResult(items);

/// <summary>
/// Opens the PID picker.
/// </summary>
public interface ILoggableItemSupportService
{
    /// <summary>Lets the user pick PIDs; completes with the choice, or null when cancelled.</summary>
    Task<ILoggableItemSelectionResult?> SelectPid(LoggableItemSelectionOptions options);
}

/// <summary>
/// Opens the PID picker of the dialog service.
/// </summary>
public sealed class LoggableItemSupportService(IDialogService dialogService) : ILoggableItemSupportService
{
    /// <inheritdoc />
    public async Task<ILoggableItemSelectionResult?> SelectPid(LoggableItemSelectionOptions options) =>
        await dialogService.DisplayPidSelectorAsync(false, options, _ => false) is { SelectedItems.Count: > 0 } result
            ? result as LoggableItemSelectionResult ?? new LoggableItemSelectionNewResult(result.SelectedItems)
            : null;
}

/// <summary>
/// A row the PID selector can show.
/// </summary>
public interface IPidSelectorInformation
{
}
