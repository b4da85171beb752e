/*
 * Describes loggable items and the results of choosing them. LoggableItemSupportService opens the
 * PID selector with nothing preselected and returns null when nothing is picked. Otherwise it
 * converts every chosen item into a PIDLoggableItem and keeps whether the result came from history
 * or is new.
 */
using Foundation;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Services;
using OCTech.OBD2.Parameters.PIDs;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.Units;

namespace OCTech.AppCore.PIDs;

public class LoggableItem
{
    public string DisplayName { get; set; } = string.Empty;

    public PID? Parameter { get; set; }

    /// <summary>
    /// Falls back in order: DisplayName if non-empty, then the parameter's ToString for long
    /// titles, then its Name, then an empty string.
    /// </summary>
    public string GetDisplayName(UnitSystem unitSystem, bool isLongTitle) =>
        !string.IsNullOrEmpty(DisplayName) ? DisplayName : isLongTitle && Parameter != null ? Parameter.ToString() : Parameter?.Name ?? string.Empty;

    /// <summary>
    /// Uses the unit system's unit for the parameter's base-unit category, or the base unit itself
    /// when that lookup gives null.
    /// </summary>
    public Unit GetUnits(UnitSystem unitSystem) => Parameter == null ? Unit.None : unitSystem[Parameter.BaseUnit.Category] ?? Parameter.BaseUnit;

    public override string ToString() => DisplayName;
}

public static class UnitNameExtensions
{
    public static string GetName(this Unit unit, bool isLongName, bool isUptimeUnit, bool isAlwaysPlural) => isLongName ? unit.Name : unit.Symbol;
}

public class LoggableItemSelectionOptions
{
    public IReadOnlyList<LoggableItem>? Items { get; init; }

    public bool IncludeCustomPidsGroup { get; set; } = true;
}

public interface ILoggableItemSelectionResult
{
    IReadOnlyList<LoggableItem> SelectedItems { get; }
}

public abstract class LoggableItemSelectionResult(IReadOnlyList<LoggableItem> items) : ILoggableItemSelectionResult
{
    public IReadOnlyList<LoggableItem> SelectedItems { get; } = items;

    public IReadOnlyList<LoggableItem> LoggableItems => SelectedItems;

    /// <summary>
    /// The first selected item, or null for an empty selection.
    /// </summary>
    public LoggableItem? LoggableItem => SelectedItems.FirstOrDefault();
}

public sealed class LoggableItemSelectionNewResult(IReadOnlyList<LoggableItem> items) : LoggableItemSelectionResult(items);

public sealed class LoggableItemSelectionHistoryResult(IReadOnlyList<LoggableItem> items) : LoggableItemSelectionResult(items);

public interface ILoggableItemSupportService
{
    Task<ILoggableItemSelectionResult?> SelectPid(LoggableItemSelectionOptions options);
}

public sealed class LoggableItemSupportService(IDialogService dialogService) : ILoggableItemSupportService
{
    public async Task<ILoggableItemSelectionResult?> SelectPid(LoggableItemSelectionOptions options)
    {
        if (await dialogService.DisplayPidSelectorAsync(false, options, _ => false) is not { SelectedItems.Count: > 0 } result)
        {
            return null;
        }

        // Existing PIDLoggableItems are kept as they are. Others get their short display name,
        // PID_NONE when they have no parameter, and a new timer.
        List<LoggableItem> items = [.. result.SelectedItems.Select(i => i as PIDLoggableItem ?? new PIDLoggableItem(i.GetDisplayName(UnitSystem.Metric, false), i.Parameter ?? new PID_NONE(), new NSTimer()))];
        return result is LoggableItemSelectionHistoryResult ? new LoggableItemSelectionHistoryResult(items) : new LoggableItemSelectionNewResult(items);
    }
}

public interface IPidSelectorInformation
{
}
