using OCTech.Dashboards.Gauges;

namespace OCTech.Dashboards.Bindable.Gauges;

/// <summary>
/// The look of a gauge, as its designer edits it.
/// </summary>
public class DashboardGaugeStyle
{
    /// <summary>Copies every style value of another style.</summary>
    public virtual void CopyFrom(DashboardGaugeStyle style)
    {
    }
}

/// <summary>
/// The providers that gauges render with.
/// </summary>
public static class GaugeRenderingProvider
{
    /// <summary>Gets or sets the factory of map providers that map gauges use, where the app sets one.</summary>
    public static Func<IMapProvider?>? MapProviderFactory { get; set; }
}
