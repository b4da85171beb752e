namespace OBDFusion;

/// <summary>
/// What the platform code created by the OS (such as the CarPlay scene) reaches the app's services through.
/// </summary>
public static class AppBase
{
    public static IServiceProvider ServiceProvider => App.Services!;
}
