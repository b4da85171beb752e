using OCTech.AppCore.Services;

namespace OCTech.Utilities.Services;

public interface IAppInformationService
{
    string Name { get; }

    string Version { get; }

    string CompanyName { get; }

    string CompanyBaseName { get; }

    string Copyright { get; }

    string PlatformName { get; }
}

public static class AppInformationServiceExtensions
{
    public static bool RunningPlatform(this IAppInformationService service, PlatformOSType platform) =>
        string.Equals(service.PlatformName, platform.ToString(), StringComparison.OrdinalIgnoreCase);
}
