/*
 * Gives the paths of the app's storage folders, one property per kind of content, such as
 * databases, dashboards, vehicle data, updates and cache.
 */
namespace OCTech.Utilities.Services;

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
