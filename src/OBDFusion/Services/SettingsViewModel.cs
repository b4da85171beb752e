namespace OBDFusion.Services;

/// <summary>
/// The names of the app's general settings, as stored in the preferences.
/// </summary>
public sealed class SettingsViewModel
{
    public int SystemInteraction { get; init; }

    public bool ShowMiniDashboardOnPhone { get; init; }

    public bool IsVibrationEnabled { get; init; }

    public string NotificationSound { get; init; }
}
