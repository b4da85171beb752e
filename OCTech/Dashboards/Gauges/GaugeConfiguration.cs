/*
 * Stored settings for one gauge and the map provider contract. The display title falls back from
 * the label to the gauge type or the PID name.
 */
using Newtonsoft.Json;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Settings;

namespace OCTech.Dashboards.Gauges;

public record struct GaugeLocation(double X, double Y, double Width = 0.5, double Height = 0.25);

public class GaugeConfiguration
{
    public GaugeType GaugeType { get; set; }

    /// <summary>
    /// Defaults to PID 0x0C until another PID is chosen.
    /// </summary>
    public int PidId { get; set; } = 0x0C;

    public string Label { get; set; } = string.Empty;

    public double Minimum { get; set; }

    public double Maximum { get; set; } = 100;

    public string? Units { get; set; }

    public MapDisplayMode MapDisplayMode { get; set; }

    /// <summary>
    /// Both orientations default to the origin, with width 0.5 and height 0.25.
    /// </summary>
    public GaugeLocation Portrait { get; set; } = new(0, 0);

    public GaugeLocation Landscape { get; set; } = new(0, 0);

    public DashboardGaugeStyle Style { get; set; } = new();

    /// <summary>
    /// Computed, so it is excluded from JSON. An empty label gives the type name for Map, Clock and
    /// Compass gauges; for other types it gives the standard PID name, or "PID 0C"-style hex text
    /// when the PID is unknown.
    /// </summary>
    [JsonIgnore]
    public string Title => !string.IsNullOrEmpty(Label) ? Label : GaugeType switch
    {
        GaugeType.Map or GaugeType.Clock or GaugeType.Compass => GaugeType.ToString(),
        _ => StandardPIDs.Get(PidId)?.Name ?? $"PID {PidId:X2}",
    };

    public override string ToString() => Title;
}

public interface IMapProvider
{
    void SetCenterLocation(double latitude, double longitude);

    void SetMapType(MapDisplayMode mapDisplayMode);

    void OnContainerViewLoaded();
}

public static class MapProviderFactory
{
    /// <summary>
    /// Always returns null.
    /// </summary>
    public static IMapProvider? Create() => null;
}
