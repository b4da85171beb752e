using Microsoft.Maui.Storage;

namespace OCTech.Utilities.Services;

/// <summary>Gives the folders the app keeps its files in.</summary>
public interface IFilePathService
{
    string CreatePreferencesFilePath();
}

/// <inheritdoc />
public sealed class FilePathService : IFilePathService
{
    public string CreatePreferencesFilePath() => Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Preferences")).FullName;
}
