namespace OBDFusion.Pages.Settings;

/// <summary>
/// The experimental features the user turned on, by name.
/// </summary>
public static class ExperimentalFeatures
{
    public static void Set(string names) => App.Preferences!.General.ExperimentalFeatures.Value = string.Join(",", names.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
}
