namespace OBDFusion;

/// <summary>
/// What the platform code created by the OS (such as the CarPlay scene) reaches the app's services through.
/// </summary>
public static class AppBase
{
    /// <summary>Gets the app's services.</summary>
    public static IServiceProvider ServiceProvider => App.Services!;
}
