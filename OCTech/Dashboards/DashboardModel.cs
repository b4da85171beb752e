using AppCoreColor = OCTech.Core.Graphics.Color;

namespace OCTech.Dashboards;

/// <summary>
/// One page of a dashboard: its gauges and its background.
/// </summary>
public class SingleDashboardPage
{
    /// <summary>Gets or sets the page background colour.</summary>
    public AppCoreColor PageBackgroundColor { get; set; }
}

/// <summary>
/// A dashboard of a vehicle, by name.
/// </summary>
public class DashboardItem
{
    /// <summary>Gets or sets the name shown for the dashboard.</summary>
    public string Name { get; set; } = string.Empty;
}

/// <summary>
/// The choices of the add-a-display wizard, filled in step by step.
/// </summary>
public class AddNewDisplayState
{
}
