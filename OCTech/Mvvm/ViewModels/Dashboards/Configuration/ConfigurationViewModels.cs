/*
 * Editable text rows for gauge settings that are parsed on entry but applied only on save. Each
 * SettingRow turns its text into either a deferred action or an error message. GaugeSettings
 * applies the pending action of every row, guards the range and persists through the dashboard
 * service. ConfigurationViewModel builds the rows for a configuration, and each gauge-type
 * subclass chooses which of the shared row factories it offers.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.Services;
using OCTech.Dashboards.Gauges;
using OCTech.OBD2.PIDs;
using OCTech.OBD2.Units;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Dashboards.Configuration;

public sealed partial class SettingRow(string name, string text, Func<string, Action> parse) : ListViewRowViewModel
{
    /// <summary>
    /// Result of the last successful parse, run by Apply; cleared when a parse fails.
    /// </summary>
    Action? pending;

    [ObservableProperty]
    string? error;

    public string Name { get; } = name;

    public string Value
    {
        get => text;
        set
        {
            try
            {
                // The trimmed text is stored before parsing, so rejected input stays visible
                // beside its error; exceptions other than format and argument ones propagate to
                // the caller.
                pending = parse(text = value.Trim());
                Error = null;
                Edited?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception exception) when (exception is FormatException or ArgumentException)
            {
                (pending, Error) = (null, exception.Message);
            }
        }
    }

    internal event EventHandler? Edited;

    /// <summary>
    /// Does nothing if the row was never edited or its last edit failed; the action is kept, so a
    /// second save applies it again.
    /// </summary>
    internal void Apply() => pending?.Invoke();
}

public sealed class GaugeSettings : INotifyModelChanged
{
    readonly GaugeConfiguration configuration;
    readonly IDashboardService dashboardService;

    internal GaugeSettings(GaugeConfiguration configuration, IEnumerable<SettingRow> rows, IDashboardService dashboardService)
    {
        (this.configuration, this.dashboardService, Rows) = (configuration, dashboardService, rows.ToList());
        // Edits from any row are forwarded with that row as the sender.
        Rows.ForEach(r => r.Edited += (row, e) => NotifyModelChanged?.Invoke(row, e));
    }

    public event EventHandler? NotifyModelChanged;

    public List<SettingRow> Rows { get; }

    public async Task SaveChanges()
    {
        // The range is captured before applying, so an invalid result can be undone.
        var (minimum, maximum) = (configuration.Minimum, configuration.Maximum);
        Rows.ForEach(r => r.Apply());
        var empty = configuration.Minimum >= configuration.Maximum;
        if (empty)
        {
            (configuration.Minimum, configuration.Maximum) = (minimum, maximum);
        }

        // Persists even when the range was rejected, so the other edits are kept before the error
        // is reported. For example, a Minimum of 150 against a maximum of 100 restores the old
        // range and then throws.
        await dashboardService.PersistAsync();
        if (empty)
        {
            throw new InvalidOperationException($"The minimum must be below the maximum; the range stays {minimum} to {maximum}.");
        }
    }
}

public abstract class ConfigurationViewModel(IDashboardService dashboardService) : ObservableObject
{
    public object? Settings { get; private set; }

    public void SetGaugeConfiguration(GaugeConfiguration configuration)
    {
        // Each call builds fresh rows from the configuration's current values.
        Settings = new GaugeSettings(configuration, CreateRows(configuration), dashboardService);
        OnPropertyChanged(nameof(Settings));
    }

    protected abstract IEnumerable<SettingRow> CreateRows(GaugeConfiguration c);

    protected static SettingRow Pid(GaugeConfiguration c) => new("PID", $"{c.PidId:X2} {StandardPIDs.Get(c.PidId)?.Name}", text =>
    {
        // Tries the first word as a hex PID id, such as 0C, then the first PID whose name contains
        // the text, ignoring case.
        var pid = (int.TryParse(text.Split(' ')[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var id) ? StandardPIDs.Get(id) : null)
            ?? StandardPIDs.All.FirstOrDefault(p => p.Name.Contains(text, StringComparison.OrdinalIgnoreCase))
            ?? throw new FormatException($"No PID is called '{text}'.");
        return () => c.PidId = pid.Id;
    });

    protected static SettingRow Label(GaugeConfiguration c) => new("Label", c.Label, text => () => c.Label = text);

    protected static SettingRow[] Range(GaugeConfiguration c) => [Number("Minimum", c.Minimum, v => c.Minimum = v), Number("Maximum", c.Maximum, v => c.Maximum = v)];

    /// <summary>
    /// Parsing in the current culture throws FormatException on bad text, which the row shows as
    /// its error.
    /// </summary>
    static SettingRow Number(string name, double value, Action<double> set) => new(name, value.ToString(CultureInfo.CurrentCulture), text =>
    {
        var number = double.Parse(text, CultureInfo.CurrentCulture);
        return () => set(number);
    });

    protected static SettingRow Units(GaugeConfiguration c) => new("Units", c.Units ?? string.Empty, text =>
    {
        var pid = StandardPIDs.Get(c.PidId);
        var unit = Unit.FromSymbol(text);
        // Empty text clears the units. Otherwise the unit must be known and must match the
        // category of the PID stored when the text is entered, not of a PID still pending in
        // another row.
        return text.Length > 0 && (unit.Category == UnitCategory.None || unit.Category != pid?.BaseUnit.Category)
            ? throw new ArgumentException($"{text} cannot show {pid?.Name}.")
            : () => c.Units = text.Length > 0 ? unit.Symbol : null;
    });
}

public sealed class RadialGaugeConfigurationViewModel(IDashboardService s) : ConfigurationViewModel(s)
{
    protected override IEnumerable<SettingRow> CreateRows(GaugeConfiguration c) => [Pid(c), Label(c), .. Range(c), Units(c)];
}

public sealed class DigitalGaugeConfigurationViewModel(IDashboardService s) : ConfigurationViewModel(s)
{
    protected override IEnumerable<SettingRow> CreateRows(GaugeConfiguration c) => [Pid(c), Label(c), Units(c)];
}

public sealed class GraphGaugeConfigurationViewModel(IDashboardService s) : ConfigurationViewModel(s)
{
    protected override IEnumerable<SettingRow> CreateRows(GaugeConfiguration c) => [Pid(c), Label(c), .. Range(c), Units(c)];
}

public sealed class PushButtonGaugeConfigurationViewModel(IDashboardService s) : ConfigurationViewModel(s)
{
    protected override IEnumerable<SettingRow> CreateRows(GaugeConfiguration c) => [Pid(c), Label(c), Units(c)];
}

public sealed class ArcGaugeConfigurationViewModel(IDashboardService s) : ConfigurationViewModel(s)
{
    protected override IEnumerable<SettingRow> CreateRows(GaugeConfiguration c) => [Pid(c), Label(c), .. Range(c), Units(c)];
}

public sealed class ClockGaugeConfigurationViewModel(IDashboardService s) : ConfigurationViewModel(s)
{
    protected override IEnumerable<SettingRow> CreateRows(GaugeConfiguration c) => [Label(c)];
}

public sealed class MapGaugeConfigurationViewModel(IDashboardService s) : ConfigurationViewModel(s)
{
    IMapProvider? mapProvider;

    public void SetMapProvider(IMapProvider provider) => mapProvider = provider;

    protected override IEnumerable<SettingRow> CreateRows(GaugeConfiguration c) =>
    [
        Label(c),
        new("Map type", c.MapDisplayMode.ToString(), text =>
        {
            // Accepts names in any case; Enum.IsDefined rejects numeric text that names no member.
            var mode = Enum.TryParse<MapDisplayMode>(text, true, out var m) && Enum.IsDefined(m) ? m : throw new FormatException($"The map type is one of {string.Join(", ", Enum.GetNames<MapDisplayMode>())}.");
            // When a provider is set, the map type changes as soon as valid text is entered,
            // before saving.
            mapProvider?.SetMapType(mode);
            return () => c.MapDisplayMode = mode;
        }),
    ];
}
