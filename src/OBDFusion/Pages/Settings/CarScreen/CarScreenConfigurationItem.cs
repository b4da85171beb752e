/*
 * Wraps one loggable item for a car screen list row, turning it into display text in the unit
 * system fixed at construction. Name and unit text are computed from the wrapped item on each
 * read, so swapping the item must raise change notifications for them by hand. Value and
 * IsPidSupported are plain observable flags.
 */
using System.ComponentModel;
using OCTech.AppCore.PIDs;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.OBD2.Units;

namespace OBDFusion.Pages.Settings.CarScreen;

public sealed class CarScreenConfigurationItem : ObservableViewModel, IPidSelectorInformation
{
    private readonly UnitSystem unitSystem;

    private LoggableItem loggableItem;

    private bool isPidSupported;

    private bool value;

    public CarScreenConfigurationItem(LoggableItem loggableItem, UnitSystem unitSystem)
    {
        this.unitSystem = unitSystem;
        this.loggableItem = loggableItem;
    }

    internal LoggableItem LoggableItem
    {
        get => loggableItem;
        set
        {
            loggableItem = value;
            // These three properties are all derived from the wrapped item, so each must be
            // re-read by bindings after a swap.
            Notify(new PropertyChangedEventArgs("PidName"));
            Notify(new PropertyChangedEventArgs("DisplayName"));
            Notify(new PropertyChangedEventArgs("UnitsName"));
        }
    }

    public string PidName => loggableItem.GetDisplayName(unitSystem, isLongTitle: false);

    public string DisplayName
    {
        set
        {
            // Write-only; it renames the wrapped item directly, and the new text shows up through
            // PidName.
            loggableItem.DisplayName = value;
        }
    }

    public string UnitsName => loggableItem.GetUnits(unitSystem).GetName(isLongName: false, isUptimeUnit: false, isAlwaysPlural: false);

    public bool Value
    {
        get => value;
        set
        {
            // Notifies only on a real change, so setting the same value twice raises one event.
            if (this.value != value)
            {
                this.value = value;
                NotifyPropertyChanged();
            }
        }
    }

    public bool IsPidSupported
    {
        get => isPidSupported;
        internal set
        {
            if (isPidSupported != value)
            {
                isPidSupported = value;
                NotifyPropertyChanged();
            }
        }
    }
}
