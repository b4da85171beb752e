namespace OBDFusion.Services;

/// <summary>
/// Opens the platform's settings of the app.
/// </summary>
public interface IAppPlatformSettingsService
{
    /// <summary>Opens the settings.</summary>
    void ShowSettingsUI();
}
