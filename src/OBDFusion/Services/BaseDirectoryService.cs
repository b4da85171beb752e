namespace OBDFusion.Services;

public abstract class BaseDirectoryService : IDirectoryService
{
    string applicationDataDirectory;
    string vehicleDataDirectory;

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
