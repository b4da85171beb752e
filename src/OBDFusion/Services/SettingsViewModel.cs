namespace OBDFusion.Services;

/// <summary>
/// The names of the app's general settings, as stored in the preferences.
/// </summary>
public sealed class SettingsViewModel
{
    /// <summary>Gets how the app treats the screen while connected: 0 keeps it on.</summary>
    public int SystemInteraction { get; init; }

    /// <summary>Gets a value indicating whether phones show the mini dashboard, and with it the status bar.</summary>
    public bool ShowMiniDashboardOnPhone { get; init; }
}
