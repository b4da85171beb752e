/*
 * Lays out the app's storage folders under the platform app data directory and creates each named
 * subfolder at construction, so the properties return existing absolute paths. The cache directory
 * is the platform's own, taken as is.
 */
using Microsoft.Maui.Storage;
using OCTech.Utilities.Services;

namespace OBDFusion.Services;

public abstract class BaseDirectoryService : IDirectoryService
{
    string applicationDataDirectory;
    string vehicleDataDirectory;

    protected BaseDirectoryService()
    {
        // Must be assigned first, because Folder combines every name with it.
        applicationDataDirectory = FileSystem.AppDataDirectory;
        vehicleDataDirectory = Folder("Vehicles");
        DatabaseDirectory = Folder("Database");
        FeatureDataDirectory = Folder("Features");
        DebugDirectory = Folder("Debug");
        UserDefinedPIDsDirectory = Folder("UserDefinedPIDs");
        DashboardsDirectory = Folder("Dashboards");
        IntermediateFeatureDownloadDirectory = Folder("Downloads");
        AppUpdatesDirectory = Folder("Updates");
        CacheDirectory = FileSystem.CacheDirectory;
        CarScreenDirectory = Folder("CarScreen");
    }

    /// <summary>
    /// CreateDirectory succeeds when the folder already exists, and FullName yields the absolute
    /// path; for example Vehicles becomes the app data directory joined with Vehicles.
    /// </summary>
    string Folder(string name) => Directory.CreateDirectory(Path.Combine(applicationDataDirectory, name)).FullName;

    public string ApplicationDataDirectory => this.applicationDataDirectory;
    public string DatabaseDirectory { get; }
    public string FeatureDataDirectory { get; }
    public string DebugDirectory { get; }
    public string UserDefinedPIDsDirectory { get; }
    public string DashboardsDirectory { get; }
    public string VehicleDataDirectory => this.vehicleDataDirectory;
    public string IntermediateFeatureDownloadDirectory { get; }
    public string AppUpdatesDirectory { get; }
    public string CacheDirectory { get; }
    public string CarScreenDirectory { get; }
}
