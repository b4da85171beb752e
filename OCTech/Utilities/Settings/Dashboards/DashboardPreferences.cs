namespace OCTech.Utilities.Settings.Dashboards
{
    /// <summary>The layout a dashboard is shown in.</summary>
    public enum ApplicationLayout { Landscape, Portrait }

    /// <summary>The preferences of dashboards.</summary>
    public interface IDashboardPreferences
    {
    }

    /// <summary>The preferences of arc gauges.</summary>
    public interface IArcGaugePreferences
    {
    }

    /// <summary>The preferences of units.</summary>
    public interface IUnitPreferences
    {
    }
}

namespace OCTech.Utilities.Settings
{
    /// <inheritdoc cref="Preferences"/>
    public partial class Preferences : Dashboards.IDashboardPreferences, Dashboards.IArcGaugePreferences, Dashboards.IUnitPreferences
    {
    }
}
