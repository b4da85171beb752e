/*
 * Maps unit categories onto three alert categories.
 */
using OCTech.OBD2.Units;

namespace OCTech.Utilities.Settings;

public enum AlertsCategory
{
    Engine,
    Temperatures,
    Pressures,
}

public static class AlertsCategoryExtensions
{
    /// <summary>
    /// Engine, and any other value, takes percent, rotational speed, speed, mass flow and voltage
    /// units; temperature and pressure each match only their own unit category.
    /// </summary>
    public static bool Contains(this AlertsCategory category, UnitCategory unit) => category switch
    {
        AlertsCategory.Temperatures => unit == UnitCategory.Temperature,
        AlertsCategory.Pressures => unit == UnitCategory.Pressure,
        _ => unit is UnitCategory.Percent or UnitCategory.RotationalSpeed or UnitCategory.Speed or UnitCategory.MassFlow or UnitCategory.Voltage,
    };
}
