using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.Alerts;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Units;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Settings.Alerts;

/// <summary>
/// The alerts page: the categories of parameters, and how alerts are given.
/// </summary>
public sealed class AlertsViewModel(Preferences preferences)
{
    /// <summary>Gets the categories of parameters that can raise alerts.</summary>
    public AlertsCategory[] Categories { get; } = Enum.GetValues<AlertsCategory>();

    /// <summary>Gets how alerts are given.</summary>
    public AlertActionSettings ActionSettings { get; } = new(preferences);
}

/// <summary>
/// The alerts of one category: a warning and an alarm value per parameter.
/// </summary>
public sealed class AlertsConfigurationViewModel(AlertsCategory alertsCategory, Preferences preferences)
{
    /// <summary>Gets the category.</summary>
    public AlertsCategory AlertsCategory => alertsCategory;

    /// <summary>Gets the parameters of the category with their thresholds.</summary>
    public PIDAlertConfigurationItem[] Items { get; } = [.. StandardPIDs.All.Where(p => alertsCategory.Contains(p.BaseUnit.Category))
        .Select(p => new PIDAlertConfigurationItem(p, preferences))];
}

/// <summary>
/// The alert of one parameter; each change is stored.
/// </summary>
public sealed class PIDAlertConfigurationItem : ObservableObject
{
    readonly OBD2.Parameters.PID pid;
    readonly Preferences preferences;

    /// <summary>
    /// Initializes a new instance of the <see cref="PIDAlertConfigurationItem"/> class from the stored thresholds.
    /// </summary>
    public PIDAlertConfigurationItem(OBD2.Parameters.PID pid, Preferences preferences)
    {
        this.pid = pid;
        this.preferences = preferences;
        (Enabled, WarningTriggerValue, AlarmTriggerValue) = preferences.Get(AlertThreshold.Key(pid), new AlertThreshold(false, null, null));
        PropertyChanged += (_, _) => preferences.Set(AlertThreshold.Key(pid), new AlertThreshold(Enabled, WarningTriggerValue, AlarmTriggerValue));
    }

    /// <summary>Gets the parameter's name and unit.</summary>
    public string PID => $"{pid.Name} ({pid.Unit})";

    /// <summary>Gets or sets a value indicating whether the alert is on.</summary>
    public bool Enabled { get; set => SetProperty(ref field, value); }

    /// <summary>Gets or sets the value that raises a warning.</summary>
    public string? WarningTriggerValue { get; set => SetProperty(ref field, value); }

    /// <summary>Gets or sets the value that raises an alarm.</summary>
    public string? AlarmTriggerValue { get; set => SetProperty(ref field, value); }
}
