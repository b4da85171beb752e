using System.Globalization;
using OCTech.OBD2.Services;
using OCTech.OBD2.Units;

namespace OCTech.Utilities.Settings;

/// <summary>
/// Holds the app settings that the setup assistant chooses before they are saved: the unit system.
/// </summary>
public sealed class AppInformationCache
{
    UnitSystemProvider? unitSystemProvider;

    /// <summary>Gets the app's cache.</summary>
    public static AppInformationCache Instance { get; } = new();

    /// <summary>Gets a value indicating whether the unit system is still the default: the user has not chosen one.</summary>
    public bool UnitSystemDefaultValue { get; private set; } = true;

    /// <summary>Gets or sets a value indicating whether the chosen unit system is metric (else imperial).</summary>
    public bool IsMetric { get; set; } = true;

    /// <summary>Reads the saved units ("Unit." and the quantity, as the units settings store them), or the region's system when none is saved, into the provider.</summary>
    public UnitSystemProvider LoadFromPreferences(Preferences preferences, UnitSystemProvider provider)
    {
        unitSystemProvider = provider;
        var speed = preferences.Get<string?>(Key(UnitCategory.Speed), null);
        UnitSystemDefaultValue = speed == null;
        IsMetric = speed == null ? RegionInfo.CurrentRegion.IsMetric : speed != Unit.MilesPerHour.Symbol;
        UpdateUnitSystem();
        foreach (var unit in Unit.All.Where(u => preferences.Get<string?>(Key(u.Category), null) == u.Symbol))
        {
            provider.UnitSystem.SetUnit(unit.Category, unit);
        }

        return provider;
    }

    /// <summary>Makes the chosen unit system the one values are shown in.</summary>
    public void UpdateUnitSystem()
    {
        if (unitSystemProvider != null)
        {
            unitSystemProvider.UnitSystem = IsMetric ? UnitSystem.Metric : UnitSystem.Imperial;
        }
    }

    /// <summary>Saves the chosen unit system, one unit per quantity.</summary>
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

/// <summary>
/// The information about the app that the settings keep; the navigation names it.
/// </summary>
public static class AppInfoService
{
}
