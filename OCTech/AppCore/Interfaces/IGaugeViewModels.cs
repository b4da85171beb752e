/*
 * Every gauge view model exposes its GaugeConfiguration. The derived interfaces add no members and
 * only tag the gauge kind, so code can branch on which interface a view model implements.
 */
using OCTech.Dashboards.Gauges;

namespace OCTech.AppCore.Interfaces;

public interface IGaugeViewModel
{
    GaugeConfiguration GaugeConfiguration { get; }
}

public interface IRadialGaugeViewModel : IGaugeViewModel
{
}

public interface IDigitalGaugeViewModel : IGaugeViewModel
{
}

public interface IGraphGaugeViewModel : IGaugeViewModel
{
}

public interface IPushButtonGaugeViewModel : IGaugeViewModel
{
}

public interface IArcGaugeViewModel : IGaugeViewModel
{
}

public interface IMapGaugeViewModel : IGaugeViewModel
{
}

public interface IClockGaugeViewModel : IGaugeViewModel
{
}
