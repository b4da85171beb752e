/*
 * Settings screens for alerts. One lists the alert categories with the action settings; one per
 * category lists the standard PIDs whose base unit falls in that category, each with an enabled
 * flag and warning and alarm trigger values stored in preferences under a per-PID key.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.Alerts;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Settings.Alerts;

public sealed class AlertsViewModel(Preferences preferences)
{
    public AlertsCategory[] Categories { get; } = Enum.GetValues<AlertsCategory>();

    public AlertActionSettings ActionSettings { get; } = new(preferences);
}

public sealed class AlertsConfigurationViewModel(AlertsCategory alertsCategory, Preferences preferences)
{
    public AlertsCategory AlertsCategory => alertsCategory;

    /// <summary>
    /// Items are built once per view model from the standard PID list.
    /// </summary>
    public PIDAlertConfigurationItem[] Items { get; } = [.. StandardPIDs.All.Where(p => alertsCategory.Contains(p.BaseUnit.Category)).Select(p => new PIDAlertConfigurationItem(p, preferences))];
}

public sealed class PIDAlertConfigurationItem : ObservableObject
{
    readonly OBD2.Parameters.PID pid;

    public PIDAlertConfigurationItem(OBD2.Parameters.PID pid, Preferences preferences)
    {
        this.pid = pid;
        (Enabled, WarningTriggerValue, AlarmTriggerValue) = preferences.Get(AlertThreshold.Key(pid), new AlertThreshold(false, null, null));
        // Any property change saves all three values together under the same key.
        PropertyChanged += (_, _) => preferences.Set(AlertThreshold.Key(pid), new AlertThreshold(Enabled, WarningTriggerValue, AlarmTriggerValue));
    }

    public string PID => $"{pid.Name} ({pid.Unit})";

    public bool Enabled { get; set => SetProperty(ref field, value); }

    public string? WarningTriggerValue { get; set => SetProperty(ref field, value); }

    public string? AlarmTriggerValue { get; set => SetProperty(ref field, value); }
}
