/*
 * Option sets for dashboard grid snapping and gauge smoothing strength.
 */
namespace OCTech.Utilities.Settings.Dashboards;

public enum DashboardSnapToGridMode
{
    Off,
    Small,
    Large,
}

public enum DashboardGaugeSmoothing
{
    Off,
    Low,
    Medium,
    High,
}
