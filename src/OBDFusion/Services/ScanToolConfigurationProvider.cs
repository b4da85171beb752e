using OCTech.OBD2;
using OCTech.Utilities.Services;

namespace OBDFusion.Services;

/// <summary>
/// Provides settings related to the vehicle scan tool.
/// </summary>
public sealed class ScanToolConfigurationProvider : IScanToolConfigurationProvider
{
    private readonly IDirectoryService directoryService;

    public ScanToolConfigurationProvider(IDirectoryService directoryService)
    {
        this.directoryService = directoryService;
    }

    /// <summary>
    /// Gets the application data directory.
    /// </summary>
    public string ApplicationDataDirectory => this.directoryService.ApplicationDataDirectory;
}
