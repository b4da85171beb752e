using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using OCTech.AppCore.Notifications;
using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Settings;

namespace OCTech.AppCore.Alerts;

/// <summary>
/// How an alert is given: the six choices of the alerts page, stored in the preferences, and what they mean for the alert.
/// </summary>
public sealed class AlertActionSettings(Preferences preferences)
{
    public bool DismissAlarm { get => Get(); set => Set(value); }

    public bool DisableAlarm { get => Get(); set => Set(value); }

    public bool DisablePopup { get => Get(); set => Set(value); }

    public bool DisableSMIS { get => Get(); set => Set(value); }

    public bool DisableVocalisation { get => Get(); set => Set(value); }

    public bool ShowInAlerts { get => Get(true); set => Set(value); }

    /// <summary>Gets a value indicating whether the alert shows a dialog.</summary>
    public bool DisplayAlert => !DisablePopup;

    /// <summary>Gets a value indicating whether the alert is spoken.</summary>
    public bool TextToSpeech => !DisableVocalisation;

    /// <summary>Gets a value indicating whether the alert plays the siren.</summary>
    public bool PlaySound => !DisableAlarm;

    /// <summary>Gets a value indicating whether the phone vibrates.</summary>
    public bool Vibrate => !DisableSMIS;

    bool Get(bool defaultValue = false, [System.Runtime.CompilerServices.CallerMemberName] string name = "") => preferences.Get("Alerts." + name, defaultValue);

    void Set(bool value, [System.Runtime.CompilerServices.CallerMemberName] string name = "") => preferences.Set("Alerts." + name, value);
}

/// <summary>
/// How serious an alert is.
/// </summary>
public enum State
{
    None,
    Yellow,
    Orange,
    Red,
    Critical,
}

/// <summary>
/// An alert: the parameter, its value and the threshold it passed.
/// </summary>
public sealed class AlertState(PID pid, State state, string value, string threshold)
{
    public PID Pid => pid;

    public State State => state;

    public string DimissText => null;

    public bool IsTextToSpeechEnabled => true;

    public bool IsSoundEnabled => true;

    /// <inheritdoc />
    public override string ToString() => $"{pid.Name} is {value}, past the {(state >= State.Red ? "alarm" : "warning")} value {threshold}.";
}

/// <summary>
/// Gives an alert to the user.
/// </summary>
public interface IAlertNotifier
{
    /// <summary>Gives the alert as the action settings say.</summary>
    Task PlayAlertAsync(AlertState alertState, AlertActionSettings actionSettings);
}

/// <summary>
/// The thresholds of one parameter's alert, as stored.
/// </summary>
public sealed record AlertThreshold(bool Enabled, string? Warning, string? Alarm)
{
    /// <summary>Gets the key the thresholds of a parameter are stored under.</summary>
    public static string Key(PID pid) => "Alert." + pid.FullPIDString;

    /// <summary>Gets how far a value is past the thresholds; a warning below the alarm value is passed from below, else from above.</summary>
    public State StateOf(double value)
    {
        if (!Enabled || !double.TryParse(Warning, NumberStyles.Float, CultureInfo.InvariantCulture, out double warning))
            return State.None;

        double alarm = double.TryParse(Alarm, NumberStyles.Float, CultureInfo.InvariantCulture, out double a) ? a : warning;
        bool past(double limit) => alarm >= warning ? value >= limit : value <= limit;
        return past(alarm) ? State.Red : past(warning) ? State.Yellow : State.None;
    }
}

/// <summary>
/// While connected, reads the parameters that have an alert and gives an alert when a value passes a threshold; once given, it is given again after the value came back.
/// </summary>
public sealed class AlertMonitor : IReadPIDs
{
    readonly Preferences preferences;
    readonly IServiceProvider services;
    readonly Dictionary<string, State> states = [];

    /// <summary>
    /// Initializes a new instance of the <see cref="AlertMonitor"/> class and starts following the live values.
    /// </summary>
    public AlertMonitor(IPIDMonitor pidMonitor, Preferences preferences, IServiceProvider services)
    {
        this.preferences = preferences;
        this.services = services;
        preferences.PreferenceChanged += (_, key) =>
        {
            if (key.StartsWith("Alert."))
                RequiredPIDsChanged?.Invoke(this, EventArgs.Empty);
        };
        pidMonitor.NewPIDResponseArrived += (_, e) => Check(e.PIDData.PID, e.PIDData.Value, e.PIDData.FormattedValue);
        pidMonitor.Register(this);
    }

    /// <inheritdoc />
    public event EventHandler? RequiredPIDsChanged;

    /// <inheritdoc />
    public IEnumerable<PID> RequiredPIDs => StandardPIDs.All.Where(p => Threshold(p).Enabled);

    AlertThreshold Threshold(PID pid) => preferences.Get(AlertThreshold.Key(pid), new AlertThreshold(false, null, null));

    void Check(PID pid, double value, string text)
    {
        var threshold = Threshold(pid);
        var state = threshold.StateOf(value);
        lock (states)
        {
            var last = states.GetValueOrDefault(pid.FullPIDString);
            states[pid.FullPIDString] = state;
            if (state <= last)
                return;
        }

        var alert = new AlertState(pid, state, text, state >= State.Red ? threshold.Alarm! : threshold.Warning!);
        var settings = new AlertActionSettings(preferences);
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _ = services.GetService<IAlertNotifier>()?.PlayAlertAsync(alert, settings);
            if (settings.ShowInAlerts)
                _ = services.GetService<INotificationService>()?.ShowAsync(new Notification(pid.Name, alert.ToString()));
        });
    }
}
