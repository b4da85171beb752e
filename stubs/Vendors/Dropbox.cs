// Stand-in for the Dropbox API client: the account's files are kept in a local folder (Dropbox under the app's data folder); each call needs Internet access.
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Dropbox.Api;

public sealed class DropboxException(string message) : Exception(message);

public class DropboxClient
{
    public static string Folder => Directory.CreateDirectory(Path.Combine(FileSystem.AppDataDirectory, "Dropbox")).FullName;

    public Task<Dictionary<string, DateTime>> ListFolderAsync() =>
        Online(() => Directory.EnumerateFiles(Folder, "*", SearchOption.AllDirectories).ToDictionary(f => Path.GetRelativePath(Folder, f), File.GetLastWriteTimeUtc));

    public Task UploadAsync(string path, Stream body) => Online(() =>
    {
        var target = Path.Combine(Folder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(target)!);
        using (body)
        using (var file = File.Create(target))
            body.CopyTo(file);
        return true;
    });

    public Task<Stream> DownloadAsync(string path) => Online(() => (Stream)File.OpenRead(Path.Combine(Folder, path)));

    static Task<T> Online<T>(Func<T> call) => Connectivity.Current.NetworkAccess == NetworkAccess.Internet
        ? Task.Run(call)
        : Task.FromException<T>(new DropboxException("Dropbox cannot be reached: there is no Internet connection."));
}
