using OCTech.AppCore.Services;

namespace OCTech.Utilities.Services;

/// <summary>
/// Tells the app's name, version, maker and platform.
/// </summary>
public interface IAppInformationService
{
    /// <summary>Gets the app's name.</summary>
    string Name { get; }

    /// <summary>Gets the app's version.</summary>
    string Version { get; }

    /// <summary>Gets the maker's name.</summary>
    string CompanyName { get; }

    /// <summary>Gets the maker's short name.</summary>
    string CompanyBaseName { get; }

    /// <summary>Gets the copyright line.</summary>
    string Copyright { get; }

    /// <summary>Gets the name of the platform the app runs on.</summary>
    string PlatformName { get; }
}

/// <summary>
/// Answers questions about the app's platform.
/// </summary>
public static class AppInformationServiceExtensions
{
    /// <summary>Gets a value indicating whether the app runs on <paramref name="platform"/>.</summary>
    public static bool RunningPlatform(this IAppInformationService service, PlatformOSType platform) =>
        string.Equals(service.PlatformName, platform.ToString(), StringComparison.OrdinalIgnoreCase);
}
