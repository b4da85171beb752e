namespace OCTech.Dashboards.Gauges;

/// <summary>
/// The settings of one gauge on a dashboard.
/// </summary>
public class GaugeConfiguration
{
}

/// <summary>
/// Draws the map of a map gauge.
/// </summary>
public interface IMapProvider
{
}

/// <summary>
/// Makes the map provider of the platform.
/// </summary>
public static class MapProviderFactory
{
    /// <summary>Makes the platform's map provider, or null where there is none.</summary>
    public static IMapProvider? Create() => null;
}
