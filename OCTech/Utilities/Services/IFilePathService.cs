/*
 * Builds the preferences folder under the app data directory, creating it when absent, and returns
 * its full path.
 */
using Microsoft.Maui.Storage;

namespace OCTech.Utilities.Services;

public interface IFilePathService
{
    string CreatePreferencesFilePath();
}

public sealed class FilePathService : IFilePathService
{
    public string CreatePreferencesFilePath() => Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Preferences")).FullName;
}
