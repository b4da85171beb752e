namespace OBDFusion.Services;

/// <summary>
/// Opens the platform's settings of the app.
/// </summary>
public interface IAppPlatformSettingsService
{
    void ShowSettingsUI();
}
