/*
 * Appearance and warning settings for one dashboard gauge. It maps a value's position within the
 * gauge range to a warning level, copies settings between instances, and supplies a fixed set of
 * starting templates.
 */
using OCTech.AppCore.Primitives;
using OCTech.Dashboards.Gauges;
using OCTech.Mvvm.ViewModels.Dashboards.Style;

namespace OCTech.Dashboards.Bindable.Gauges;

public enum ArcLocation { Top, Bottom, Left, Right }

public enum ClockShape { Round, Square }

public class DashboardGaugeStyle
{
    public bool ShowValue { get; set; } = true;

    public int DecimalPlaces { get; set; }

    public GaugeWarningStatus BaseWarning { get; set; }

    public GaugeWarningStatus MiddleWarning { get; set; } = GaugeWarningStatus.Caution;

    public GaugeWarningStatus TopWarning { get; set; } = GaugeWarningStatus.Warning;

    /// <summary>
    /// Percentages of the gauge range, compared in WarningFor.
    /// </summary>
    public double MiddleStart { get; set; } = 75;

    public double TopStart { get; set; } = 90;

    public int MajorTicks { get; set; } = 4;

    public bool ShowNeedle { get; set; } = true;

    public bool RoseLetters { get; set; } = true;

    public bool ShowPeak { get; set; } = true;

    public bool HasWebbedPath { get; set; }

    public int HistoryLength { get; set; } = 10;

    public ArcLocation ArcLocation { get; set; }

    public ClockShape ClockShape { get; set; }

    public bool Use24Hour { get; set; } = true;

    /// <summary>
    /// Converts the value to a percent of the range, then chooses the top, middle or base level.
    /// For example, with minimum 0, maximum 200 and value 180, the percent is 90, which meets
    /// TopStart 90 and gives TopWarning. When the maximum does not exceed the minimum, the percent
    /// is 0, which gives BaseWarning under the defaults.
    /// </summary>
    public GaugeWarningStatus WarningFor(double value, double minimum, double maximum)
    {
        var percent = maximum > minimum ? (value - minimum) * 100 / (maximum - minimum) : 0;
        return percent >= TopStart ? TopWarning : percent >= MiddleStart ? MiddleWarning : BaseWarning;
    }

    public virtual void CopyFrom(DashboardGaugeStyle style)
    {
        // Reflects over the base class properties only, so properties added by a subclass are not
        // copied unless an override handles them. Reference values such as the style objects are
        // assigned, not cloned.
        foreach (var property in typeof(DashboardGaugeStyle).GetProperties())
        {
            property.SetValue(this, property.GetValue(style));
        }
    }

    /// <summary>
    /// Builds a single "Templates" group. Classic keeps every default; Race and Quiet override only
    /// the listed settings.
    /// </summary>
    public static List<DashboardGaugeStyleRowGroup> Templates()
    {
        var group = new DashboardGaugeStyleRowGroup { Title = "Templates" };
        group.AddRange(
        [
            new() { Name = "Classic" },
            new() { Name = "Race", Style = new() { DecimalPlaces = 1, MajorTicks = 8, MiddleStart = 85, TopStart = 95, TopWarning = GaugeWarningStatus.Critical } },
            new() { Name = "Quiet", Style = new() { ShowNeedle = false, MiddleWarning = GaugeWarningStatus.Normal, TopWarning = GaugeWarningStatus.Caution } },
        ]);
        return [group];
    }
}

/// <summary>
/// Holds an optional factory that gauges can use to obtain a map provider.
/// </summary>
public static class GaugeRenderingProvider
{
    public static Func<IMapProvider?>? MapProviderFactory { get; set; }
}
