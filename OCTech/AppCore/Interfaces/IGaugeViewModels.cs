using OCTech.Dashboards.Gauges;

namespace OCTech.AppCore.Interfaces;

/// <summary>A gauge on a dashboard, with the configuration its settings page edits.</summary>
public interface IGaugeViewModel
{
    GaugeConfiguration GaugeConfiguration { get; }
}

/// <summary>A radial gauge.</summary>
public interface IRadialGaugeViewModel : IGaugeViewModel
{
}

/// <summary>A digital gauge.</summary>
public interface IDigitalGaugeViewModel : IGaugeViewModel
{
}

/// <summary>A graph gauge.</summary>
public interface IGraphGaugeViewModel : IGaugeViewModel
{
}

/// <summary>A push-button gauge.</summary>
public interface IPushButtonGaugeViewModel : IGaugeViewModel
{
}

/// <summary>An arc gauge.</summary>
public interface IArcGaugeViewModel : IGaugeViewModel
{
}

/// <summary>A map gauge.</summary>
public interface IMapGaugeViewModel : IGaugeViewModel
{
}

/// <summary>A clock gauge.</summary>
public interface IClockGaugeViewModel : IGaugeViewModel
{
}
