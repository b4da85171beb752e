using Microsoft.Maui.Storage;

namespace OCTech.Utilities.Services;

/// <summary>
/// Gives the paths of the app's files.
/// </summary>
public interface IFilePathService
{
    /// <summary>Gets the path of the file the preferences are saved to.</summary>
    string CreatePreferencesFilePath();
}

/// <summary>
/// The paths of the app's files in its data folder.
/// </summary>
public sealed class FilePathService : IFilePathService
{
    public string CreatePreferencesFilePath() => Path.Combine(FileSystem.AppDataDirectory, "settings.json");
}
