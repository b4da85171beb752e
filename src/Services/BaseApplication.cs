namespace OBDFusion.Services;

/// <summary>
/// The base of an app whose resources style the tabbed pages.
/// </summary>
public abstract class BaseApplication : Application
{
}
