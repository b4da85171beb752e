/*
 * Turns a gauge configuration and the readings fed to it into a one-line text for each gauge type.
 * Create picks the subclass from the configured type, SetValue and SetLocation update state that
 * all subclasses share, and Text wraps each subclass's Format output with a warning suffix. The
 * base class converts readings to the configured unit, tracks the peak and a bounded history, and
 * supplies Scale, Number and ValueText so every subclass formats values the same way.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Devices.Sensors;
using OCTech.AppCore.Interfaces;
using OCTech.Dashboards;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.Dashboards.Gauges;
using OCTech.Mvvm.ViewModels.Dashboards.Style;
using OCTech.OBD2.Units;

namespace OCTech.Maui.ViewModels.Dashboards;

public abstract class GaugeViewModel(GaugeConfiguration configuration) : ObservableObject, IGaugeViewModel
{
    /// <summary>
    /// Recent readings, oldest first, trimmed in SetValue to the style's HistoryLength.
    /// </summary>
    readonly List<double> history = new();

    public GaugeConfiguration GaugeConfiguration { get; } = configuration;

    public DashboardGaugeStyle DashboardGaugeStyle => GaugeConfiguration.Style;

    public virtual bool UsesPid => true;

    public double? Value { get; private set; }

    public double? Peak { get; private set; }

    public Location? Location { get; private set; }

    public bool IsHud { get; set; }

    public GaugeWarningStatus Warning => Value is { } v ? DashboardGaugeStyle.WarningFor(v, GaugeConfiguration.Minimum, GaugeConfiguration.Maximum) : GaugeWarningStatus.Normal;

    public string Text
    {
        get
        {
            var text = Format() + (Warning == GaugeWarningStatus.Normal ? string.Empty : $" !{Warning}");
            // With IsHud set, the whole string, warning suffix included, is reversed character by
            // character.
            return IsHud ? new string(text.Reverse().ToArray()) : text;
        }
    }

    protected string Title => GaugeConfiguration.Title;

    protected string Unit { get; private set; } = string.Empty;

    protected IReadOnlyList<double> History => history;

    /// <summary>
    /// Shows -- before any reading, nothing when ShowValue is off, and otherwise the number and
    /// unit, trimmed so an empty unit leaves no trailing space.
    /// </summary>
    protected string ValueText => Value is not { } v ? "--" : DashboardGaugeStyle.ShowValue ? (Number(v) + " " + Unit).TrimEnd() : string.Empty;

    protected double Fraction => Value is { } v ? Scale(v) : 0;

    public static GaugeViewModel Create(GaugeConfiguration configuration) => configuration.GaugeType switch
    {
        GaugeType.Digital => new DigitalGaugeViewModel(configuration),
        GaugeType.Graph => new GraphGaugeViewModel(configuration),
        GaugeType.PushButton => new PushButtonGaugeViewModel(configuration),
        GaugeType.Arc => new ArcGaugeViewModel(configuration),
        GaugeType.Map => new MapGaugeViewModel(configuration),
        GaugeType.Clock => new ClockGaugeViewModel(configuration),
        GaugeType.Compass => new CompassGaugeViewModel(configuration),
        _ => new RadialGaugeViewModel(configuration),
    };

    public void SetValue(double value, Unit unit)
    {
        // Converts only when Units names a known unit of the reading's own category; an unknown or
        // mismatched symbol keeps the reading's unit.
        if (OBD2.Units.Unit.FromSymbol(GaugeConfiguration.Units) is { Category: not UnitCategory.None } target && target.Category == unit.Category)
        {
            (value, unit) = (unit.ConvertTo(value, target), target);
        }

        Value = value;
        Unit = unit.Symbol;
        Peak = Math.Max(Peak ?? value, value);
        history.Add(value);
        // Drops the oldest entries beyond HistoryLength: with a length of 20 and 21 readings one
        // is removed, and a length of 0 empties the list.
        history.RemoveRange(0, Math.Max(0, history.Count - DashboardGaugeStyle.HistoryLength));
        // Only a change of Text is raised; Value, Peak and Warning are read through it.
        OnPropertyChanged(nameof(Text));
    }

    public virtual void SetLocation(Location location)
    {
        Location = location;
        OnPropertyChanged(nameof(Text));
    }

    /// <summary>
    /// Clears value, peak and history but keeps the last unit, and raises no change notification.
    /// </summary>
    public void Reset()
    {
        Value = Peak = null;
        history.Clear();
    }

    /// <summary>
    /// Maps a value into 0..1 within the configured range, clamped: for 0 to 8000, 2000 gives 0.25
    /// and 9000 gives 1. An empty or inverted range gives 0.
    /// </summary>
    protected double Scale(double value) => GaugeConfiguration.Maximum > GaugeConfiguration.Minimum
        ? Math.Clamp((value - GaugeConfiguration.Minimum) / (GaugeConfiguration.Maximum - GaugeConfiguration.Minimum), 0, 1) : 0;

    /// <summary>
    /// Decimal places are clamped to 0..4, so a style asking for 6 formats as F4, in the current
    /// culture.
    /// </summary>
    protected string Number(double value) => value.ToString("F" + Math.Clamp(DashboardGaugeStyle.DecimalPlaces, 0, 4), CultureInfo.CurrentCulture);

    protected abstract string Format();

    public override string ToString() => Text;
}

public sealed class RadialGaugeViewModel(GaugeConfiguration c) : GaugeViewModel(c), IRadialGaugeViewModel
{
    protected override string Format()
    {
        // Labels ticks+1 evenly spaced values; a range of 0 to 100 with 4 ticks and no decimals
        // reads 0 25 50 75 100.
        var ticks = Math.Clamp(DashboardGaugeStyle.MajorTicks, 1, 10);
        var scale = string.Join(" ", Enumerable.Range(0, ticks + 1).Select(i => Number(GaugeConfiguration.Minimum + (GaugeConfiguration.Maximum - GaugeConfiguration.Minimum) * i / ticks)));
        // Picks one of seven arrows by rounding the fraction times 6; a fraction of 0.5 gives
        // index 3, the upward arrow.
        var needle = DashboardGaugeStyle.ShowNeedle && Value is not null ? "↙←↖↑↗→↘"[(int)Math.Round(Fraction * 6)] + " " : string.Empty;
        return $"{Title}: {needle}{ValueText} ({scale})";
    }
}

public sealed class DigitalGaugeViewModel(GaugeConfiguration c) : GaugeViewModel(c), IDigitalGaugeViewModel
{
    protected override string Format() => $"{Title}: {ValueText}";
}

public sealed class GraphGaugeViewModel(GaugeConfiguration c) : GaugeViewModel(c), IGraphGaugeViewModel
{
    /// <summary>
    /// Each history value becomes one of eight block heights by rounding Scale times 7; TrimEnd
    /// removes the space left when the history is empty.
    /// </summary>
    protected override string Format() => $"{Title}: {ValueText} {string.Concat(History.Select(v => "▁▂▃▄▅▆▇█"[(int)Math.Round(Scale(v) * 7)]))}".TrimEnd();
}

public sealed class PushButtonGaugeViewModel(GaugeConfiguration c) : GaugeViewModel(c), IPushButtonGaugeViewModel
{
    protected override string Format() => $"({Title}) {ValueText}" + (DashboardGaugeStyle.ShowPeak && Peak is { } peak ? $" peak {Number(peak)}" : string.Empty);
}

public sealed class ArcGaugeViewModel(GaugeConfiguration c) : GaugeViewModel(c), IArcGaugeViewModel
{
    protected override string Format()
    {
        // Fills a ten-cell bar: a fraction of 0.34 rounds to 3 cells, giving ###-------, which is
        // mirrored when the arc sits on the right.
        var filled = (int)Math.Round(Fraction * 10);
        var bar = new string('#', filled) + new string('-', 10 - filled);
        return $"{Title}: {ValueText} [{(DashboardGaugeStyle.ArcLocation == ArcLocation.Right ? new string(bar.Reverse().ToArray()) : bar)}]";
    }
}

public sealed class MapGaugeViewModel(GaugeConfiguration c) : GaugeViewModel(c), IMapGaugeViewModel
{
    public override bool UsesPid => false;

    public IMapProvider? MapProvider { get; set; }

    public override void SetLocation(Location location)
    {
        base.SetLocation(location);
        MapProvider?.SetCenterLocation(location.Latitude, location.Longitude);
    }

    /// <summary>
    /// Coordinates use the invariant culture, so the decimal separator is a point whatever the
    /// device language.
    /// </summary>
    protected override string Format() => Location is not { } l ? $"{Title}: --" :
        string.Create(CultureInfo.InvariantCulture, $"{Title}: {l.Latitude:0.00000}, {l.Longitude:0.00000} {GaugeConfiguration.MapDisplayMode}") + (DashboardGaugeStyle.HasWebbedPath ? " with path" : string.Empty);
}

public sealed class ClockGaugeViewModel(GaugeConfiguration c) : GaugeViewModel(c), IClockGaugeViewModel
{
    public override bool UsesPid => false;

    /// <summary>
    /// Shows the current local time on each read of Text, independent of any reading.
    /// </summary>
    protected override string Format() => $"{Title}: {DateTime.Now.ToString(DashboardGaugeStyle.Use24Hour ? "HH:mm:ss" : "h:mm:ss tt", CultureInfo.InvariantCulture)} ({DashboardGaugeStyle.ClockShape})";
}

public sealed class CompassGaugeViewModel(GaugeConfiguration c) : GaugeViewModel(c)
{
    public override bool UsesPid => false;

    /// <summary>
    /// Uses the location's course; with rose letters the heading is rounded to the nearest 45
    /// degrees, so 350 gives index 8, which wraps to N.
    /// </summary>
    protected override string Format() => Location?.Course is not { } heading ? $"{Title}: --" :
        $"{Title}: " + (DashboardGaugeStyle.RoseLetters ? "N NE E SE S SW W NW".Split(' ')[(int)Math.Round(heading / 45) % 8] : $"{heading:0}°");
}
