using OCTech.Dashboards.Gauges;
using AppCoreColor = OCTech.Core.Graphics.Color;

namespace OCTech.Dashboards;

/// <summary>The kinds of gauge a dashboard shows.</summary>
public enum GaugeType { Radial, Digital, Graph, PushButton, Arc, Map, Clock, Compass }

/// <summary>One page of a dashboard: its gauges and its background.</summary>
public class SingleDashboardPage
{
    public AppCoreColor PageBackgroundColor { get; set; } = Core.Graphics.Colors.Black;

    public bool IsHudMode { get; set; }

    public List<GaugeConfiguration> Gauges { get; set; } = new();
}

/// <summary>A dashboard of a vehicle, by name.</summary>
public class DashboardItem
{
    public string Name { get; set; } = string.Empty;

    public SingleDashboardPage Page { get; set; } = new();

    public string? LinkedVehicle { get; set; }
}

/// <summary>The choices of the add-a-display wizard, filled in step by step.</summary>
public class AddNewDisplayState
{
    public SingleDashboardPage? Page { get; set; }

    public GaugeConfiguration Configuration { get; } = new();

    public bool NeedsArcLocation => Configuration.GaugeType == GaugeType.Arc;

    public bool NeedsClockShape => Configuration.GaugeType == GaugeType.Clock;

    public event EventHandler? Completed;

    public void Complete()
    {
        Page?.Gauges.Add(Configuration);
        Completed?.Invoke(this, EventArgs.Empty);
    }
}
