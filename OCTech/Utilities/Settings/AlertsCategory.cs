using OCTech.OBD2.Units;

namespace OCTech.Utilities.Settings;

/// <summary>The categories of parameters that can raise alerts.</summary>
public enum AlertsCategory
{
    Engine,
    Temperatures,
    Pressures,
}

/// <summary>What each alerts category holds.</summary>
public static class AlertsCategoryExtensions
{
    public static bool Contains(this AlertsCategory category, UnitCategory unit) => category switch
    {
        AlertsCategory.Temperatures => unit == UnitCategory.Temperature,
        AlertsCategory.Pressures => unit == UnitCategory.Pressure,
        _ => unit is UnitCategory.Percent or UnitCategory.RotationalSpeed or UnitCategory.Speed or UnitCategory.MassFlow or UnitCategory.Voltage,
    };
}
