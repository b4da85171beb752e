namespace OCTech.Utilities.Services;

/// <summary>
/// The app's folders, under its data folder.
/// </summary>
public interface IDirectoryService
{
    /// <summary>Gets the app's data folder.</summary>
    string ApplicationDataDirectory { get; }

    /// <summary>Gets the folder of the data logs and the trips.</summary>
    string DatabaseDirectory { get; }

    /// <summary>Gets the folder of downloaded feature data.</summary>
    string FeatureDataDirectory { get; }

    /// <summary>Gets the folder of debug files.</summary>
    string DebugDirectory { get; }

    /// <summary>Gets the folder of the user-defined PIDs.</summary>
    string UserDefinedPIDsDirectory { get; }

    /// <summary>Gets the folder of the dashboards.</summary>
    string DashboardsDirectory { get; }

    /// <summary>Gets the folder of the vehicles' data and the CSV logs.</summary>
    string VehicleDataDirectory { get; }

    /// <summary>Gets the folder where feature downloads are staged.</summary>
    string IntermediateFeatureDownloadDirectory { get; }

    /// <summary>Gets the folder of app updates.</summary>
    string AppUpdatesDirectory { get; }

    /// <summary>Gets the cache folder.</summary>
    string CacheDirectory { get; }

    /// <summary>Gets the folder of the car-screen configurations.</summary>
    string CarScreenDirectory { get; }
}
