namespace OCTech.Utilities.Services;

/// <summary>The app's folders, under its data folder: the data logs and trips are in <see cref="DatabaseDirectory"/>, the CSV logs in <see cref="VehicleDataDirectory"/>.</summary>
public interface IDirectoryService
{
    string ApplicationDataDirectory { get; }

    string DatabaseDirectory { get; }

    string FeatureDataDirectory { get; }

    string DebugDirectory { get; }

    string UserDefinedPIDsDirectory { get; }

    string DashboardsDirectory { get; }

    string VehicleDataDirectory { get; }

    string IntermediateFeatureDownloadDirectory { get; }

    string AppUpdatesDirectory { get; }

    string CacheDirectory { get; }

    string CarScreenDirectory { get; }
}
