using Microsoft.Maui.Storage;

namespace OCTech.Utilities.Services;

/// <summary>
/// Gives the folders the app keeps its files in.
/// </summary>
public interface IFilePathService
{
    /// <summary>Gets the folder of the app's preferences and of the settings kept with them.</summary>
    string CreatePreferencesFilePath();
}

/// <inheritdoc />
public sealed class FilePathService : IFilePathService
{
    /// <inheritdoc />
    public string CreatePreferencesFilePath() => Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Preferences")).FullName;
}
