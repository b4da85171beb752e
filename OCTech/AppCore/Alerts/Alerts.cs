/*
 * Turns incoming PID readings into alerts. AlertMonitor looks up each PID's stored AlertThreshold
 * and asks it for a State. When that state rises above the last one recorded for the PID, it
 * builds an AlertState and, on the main thread, hands it to any registered IAlertNotifier and, if
 * ShowInAlerts is on, to the notification service. AlertActionSettings reads the user's per-action
 * switches from preferences, and enabled thresholds decide which PIDs the monitor asks to have
 * read.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using OCTech.AppCore.Notifications;
using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Settings;

namespace OCTech.AppCore.Alerts;

public sealed class AlertActionSettings(Preferences preferences)
{
    public bool DismissAlarm { get => Get(); set => Set(value); }
    public bool DisableAlarm { get => Get(); set => Set(value); }
    public bool DisablePopup { get => Get(); set => Set(value); }
    public bool DisableSMIS { get => Get(); set => Set(value); }
    public bool DisableVocalisation { get => Get(); set => Set(value); }
    public bool ShowInAlerts { get => Get(true); set => Set(value); }

    public bool DisplayAlert => !DisablePopup;
    public bool TextToSpeech => !DisableVocalisation;
    public bool PlaySound => !DisableAlarm;
    public bool Vibrate => !DisableSMIS;

    /// <summary>
    /// Keys are "Alerts." plus the calling property's name, e.g. "Alerts.DisablePopup". Each access
    /// reads the store again, so no value is held here.
    /// </summary>
    bool Get(bool defaultValue = false, [CallerMemberName] string name = "") => preferences.Get("Alerts." + name, defaultValue);

    void Set(bool value, [CallerMemberName] string name = "") => preferences.Set("Alerts." + name, value);
}

/// <summary>
/// Comparisons in this file rely on this declaration order, from None lowest to Critical highest.
/// </summary>
public enum State
{
    None,
    Yellow,
    Orange,
    Red,
    Critical,
}

public sealed record AlertState(PID Pid, State State, string Value, string Threshold)
{
    public string DimissText => null;
    public bool IsTextToSpeechEnabled => true;
    public bool IsSoundEnabled => true;

    /// <summary>
    /// Red and Critical read as "alarm" and lower states as "warning", e.g. "Speed is 130, past the
    /// alarm value 120.".
    /// </summary>
    public override string ToString() => $"{Pid.Name} is {Value}, past the {(State >= State.Red ? "alarm" : "warning")} value {Threshold}.";
}

public interface IAlertNotifier
{
    Task PlayAlertAsync(AlertState alertState, AlertActionSettings actionSettings);
}

public sealed record AlertThreshold(bool Enabled, string? Warning, string? Alarm)
{
    public static string Key(PID pid) => "Alert." + pid.FullPIDString;

    /// <summary>
    /// Only None, Yellow or Red come out, and the limits' order sets the direction. With Warning
    /// "90" and Alarm "100", a value of 95 is Yellow and 100 is Red. With Warning "12" and Alarm
    /// "11", 11.5 is Yellow and 11 is Red.
    /// </summary>
    public State StateOf(double value)
    {
        if (!Enabled || !double.TryParse(Warning, CultureInfo.InvariantCulture, out double warning))
            return State.None;

        // An Alarm that does not parse falls back to the warning limit, so crossing the warning
        // then reports Red.
        double alarm = double.TryParse(Alarm, CultureInfo.InvariantCulture, out double a) ? a : warning;
        bool past(double limit) => alarm >= warning ? value >= limit : value <= limit;
        return past(alarm) ? State.Red : past(warning) ? State.Yellow : State.None;
    }
}

public sealed class AlertMonitor : IReadPIDs
{
    readonly Preferences preferences;
    readonly Dictionary<string, State> states = [];

    public AlertMonitor(IPIDMonitor pidMonitor, Preferences preferences, IServiceProvider services)
    {
        this.preferences = preferences;
        preferences.PreferenceChanged += (_, key) =>
        {
            // Only threshold keys count. Action keys start with "Alerts.", which does not match
            // "Alert.", so they never raise this event.
            if (key.StartsWith("Alert."))
                RequiredPIDsChanged?.Invoke(this, EventArgs.Empty);
        };
        pidMonitor.NewPIDResponseArrived += (_, e) =>
        {
            var (pid, threshold) = (e.PIDData.PID, Threshold(e.PIDData.PID));
            var state = threshold.StateOf(e.PIDData.Value);
            // Only a rise fires: None to Yellow and Yellow to Red alert, Red to Yellow just
            // records, and a later return to Red alerts again. The lock keeps each read and write
            // of a PID's entry together.
            lock (states)
            {
                var last = states.GetValueOrDefault(pid.FullPIDString);
                states[pid.FullPIDString] = state;
                if (state <= last)
                    return;
            }

            var alert = new AlertState(pid, state, e.PIDData.FormattedValue, state >= State.Red ? threshold.Alarm! : threshold.Warning!);
            // Reads preferences when used, so ShowInAlerts reflects the value at the time the
            // main-thread callback runs.
            var settings = new AlertActionSettings(preferences);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _ = services.GetService<IAlertNotifier>()?.PlayAlertAsync(alert, settings);
                if (settings.ShowInAlerts)
                    _ = services.GetService<INotificationService>()?.ShowAsync(new Notification(pid.Name, alert.ToString()));
            });
        };
        pidMonitor.Register(this);
    }

    public event EventHandler? RequiredPIDsChanged;

    public IEnumerable<PID> RequiredPIDs => StandardPIDs.All.Where(p => Threshold(p).Enabled);

    AlertThreshold Threshold(PID pid) => preferences.Get(AlertThreshold.Key(pid), new AlertThreshold(false, null, null));
}
