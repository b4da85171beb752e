/*
 * Provides fixed colours for graph series. All lists the 12 colours in order, beginning with
 * CarbonBlack.
 */
namespace OBDFusion.Styles;

/// <summary>
/// The colours of the series of a graph, in order.
/// </summary>
public static partial class GraphColors
{
    /// <summary>
    /// A six-digit hex value gives an opaque colour.
    /// </summary>
    public static readonly Color EngInRed = Color.FromArgb("#D32F2F");
    public static readonly Color DesignerBlue = Color.FromArgb("#048CF1");
    public static readonly Color IntakeAirTemperatureGreen = Color.FromArgb("#138250");
    public static readonly Color CoolantTemperatureRed = Color.FromArgb("#D35351");
    public static readonly Color ThrottleAngle = Color.FromArgb("#7C8BF2");
    public static readonly Color EngineLoadPurple = Color.FromArgb("#8E24AA");
    public static readonly Color EngineSpeedPink = Color.FromArgb("#EC407A");
    public static readonly Color EngineCoolantTempBrightyellow = Color.FromArgb("#FFEB3B");
    public static readonly Color FuelPressureGreenyellow = Color.FromArgb("#ADFF2F");
    public static readonly Color IntakeManifoldPressureYellow = Color.FromArgb("#FBC02D");
    public static readonly Color AbsoluteThrottlePositionOrangeWebsafe = Color.FromArgb("#FF9900");

    /// <summary>
    /// A new array is built on each access, so changing it does not affect other callers.
    /// </summary>
    public static Color[] All =>
    [
        CarbonBlack, EngInRed, DesignerBlue, IntakeAirTemperatureGreen, CoolantTemperatureRed, ThrottleAngle, EngineLoadPurple, EngineSpeedPink,
        EngineCoolantTempBrightyellow, FuelPressureGreenyellow, IntakeManifoldPressureYellow, AbsoluteThrottlePositionOrangeWebsafe,
    ];
}
