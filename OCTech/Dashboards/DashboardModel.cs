/*
 * Dashboard data model: pages of gauge configurations, named dashboards that can be linked to a
 * vehicle, and a state object used while adding a gauge.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.Dashboards.Gauges;
using AppCoreColor = OCTech.Core.Graphics.Color;

namespace OCTech.Dashboards;

public enum GaugeType { Radial, Digital, Graph, PushButton, Arc, Map, Clock, Compass }

public class SingleDashboardPage
{
    public AppCoreColor PageBackgroundColor { get; set; } = Core.Graphics.Colors.Black;

    public bool IsHudMode { get; set; }

    public List<GaugeConfiguration> Gauges { get; set; } = new();
}

public class DashboardItem : ObservableObject
{
    /// <summary>
    /// Uses the field keyword so that setting the name raises a property-change notification; the
    /// other properties do not.
    /// </summary>
    public string Name { get; set => SetProperty(ref field, value); } = string.Empty;

    public SingleDashboardPage Page { get; set; } = new();

    public string? LinkedVehicle { get; set; }
}

public class AddNewDisplayState
{
    public SingleDashboardPage? Page { get; set; }

    public GaugeConfiguration Configuration { get; } = new();

    /// <summary>
    /// Lets the add-gauge flow ask for an arc location only for arc gauges; the next property does
    /// the same for clock shape on clock gauges.
    /// </summary>
    public bool NeedsArcLocation => Configuration.GaugeType == GaugeType.Arc;

    public bool NeedsClockShape => Configuration.GaugeType == GaugeType.Clock;

    public event EventHandler? Completed;

    /// <summary>
    /// Adds the configuration to the page only when one is set; Completed is raised either way.
    /// </summary>
    public void Complete()
    {
        Page?.Gauges.Add(Configuration);
        Completed?.Invoke(this, EventArgs.Empty);
    }
}
