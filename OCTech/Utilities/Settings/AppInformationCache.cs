/*
 * Keeps one shared metric-or-imperial choice and applies it to a unit system provider.
 * LoadFromPreferences remembers the provider, derives the choice from the stored speed unit or
 * else the current region, applies it, and then lays any individually stored units over it. After
 * IsMetric changes, UpdateUnitSystem must be called again to reach the provider, and
 * SaveToPreferences writes every unit of the chosen system back.
 */
using System.Globalization;
using OCTech.OBD2.Services;
using OCTech.OBD2.Units;

namespace OCTech.Utilities.Settings;

public sealed class AppInformationCache
{
    UnitSystemProvider? unitSystemProvider;

    public static AppInformationCache Instance { get; } = new();

    public bool UnitSystemDefaultValue { get; private set; } = true;

    public bool IsMetric { get; set; } = true;

    public UnitSystemProvider LoadFromPreferences(Preferences preferences, UnitSystemProvider provider)
    {
        unitSystemProvider = provider;
        var speed = preferences.Get<string?>(Key(UnitCategory.Speed), null);
        // True when no speed unit was ever stored, meaning the choice came from the region.
        UnitSystemDefaultValue = speed == null;
        // Any stored speed symbol other than miles per hour counts as metric.
        IsMetric = speed == null ? RegionInfo.CurrentRegion.IsMetric : speed != Unit.MilesPerHour.Symbol;
        UpdateUnitSystem();
        foreach (var unit in Unit.All.Where(u => preferences.Get<string?>(Key(u.Category), null) == u.Symbol))
        {
            provider.UnitSystem.SetUnit(unit.Category, unit);
        }

        return provider;
    }

    public void UpdateUnitSystem()
    {
        if (unitSystemProvider != null)
        {
            unitSystemProvider.UnitSystem = IsMetric ? UnitSystem.Metric : UnitSystem.Imperial;
        }
    }

    public void SaveToPreferences(Preferences preferences)
    {
        var system = IsMetric ? UnitSystem.Metric : UnitSystem.Imperial;
        foreach (var category in Enum.GetValues<UnitCategory>())
        {
            if (system[category] is { } unit)
            {
                preferences.Set(Key(category), unit.Symbol);
            }
        }

        UnitSystemDefaultValue = false;
    }

    static string Key(UnitCategory category) => "Unit." + category;
}

public static class AppInfoService
{
}
