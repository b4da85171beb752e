using System.Globalization;
using OCTech.OBD2.Services;
using OCTech.OBD2.Units;

namespace OCTech.Utilities.Settings;

/// <summary>
/// Holds the app settings that the setup assistant chooses before they are saved: the unit system.
/// </summary>
public sealed class AppInformationCache
{
    /// <summary>The preference key of the unit system's name.</summary>
    public const string UnitSystemKey = "UnitSystem";

    UnitSystemProvider? unitSystemProvider;

    /// <summary>Gets the app's cache.</summary>
    public static AppInformationCache Instance { get; } = new();

    /// <summary>Gets a value indicating whether the unit system is still the default: the user has not chosen one.</summary>
    public bool UnitSystemDefaultValue { get; private set; } = true;

    /// <summary>Gets or sets a value indicating whether the chosen unit system is metric (else imperial).</summary>
    public bool IsMetric { get; set; } = true;

    /// <summary>Reads the saved unit system, or the region's when none is saved, into the provider.</summary>
    public UnitSystemProvider LoadFromPreferences(Preferences preferences, UnitSystemProvider provider)
    {
        unitSystemProvider = provider;
        var saved = preferences.Get<string?>(UnitSystemKey, null);
        UnitSystemDefaultValue = saved == null;
        IsMetric = saved == null ? RegionInfo.CurrentRegion.IsMetric : saved != nameof(UnitSystem.Imperial);
        UpdateUnitSystem();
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

    /// <summary>Saves the chosen unit system.</summary>
    public void SaveToPreferences(Preferences preferences)
    {
        preferences.Set(UnitSystemKey, IsMetric ? nameof(UnitSystem.Metric) : nameof(UnitSystem.Imperial));
        UnitSystemDefaultValue = false;
    }
}
