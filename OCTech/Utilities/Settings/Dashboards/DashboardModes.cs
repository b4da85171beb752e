namespace OCTech.Utilities.Settings.Dashboards;

/// <summary>The grid gauges snap to when they are moved on a dashboard.</summary>
public enum DashboardSnapToGridMode
{
    Off,
    Small,
    Large,
}

/// <summary>How much gauge needles are smoothed between two values.</summary>
public enum DashboardGaugeSmoothing
{
    Off,
    Low,
    Medium,
    High,
}
