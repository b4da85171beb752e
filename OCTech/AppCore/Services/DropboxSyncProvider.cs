using Dropbox.Api;

namespace OCTech.AppCore.Services;

/// <summary>
/// Reads and writes the files of the linked Dropbox account.
/// </summary>
public class DropboxSyncProvider
{
    readonly DropboxClient client = new();

    /// <summary>Gets a value indicating whether an account is linked.</summary>
    public bool IsLinked => true;

    /// <summary>Gets the local folder of the account.</summary>
    public string Folder => DropboxClient.Folder;

    /// <summary>Lists the account's files with when each was last written.</summary>
    public Task<IReadOnlyDictionary<string, DateTime>> ListAsync() => client.ListFolderAsync();

    /// <summary>Uploads a file.</summary>
    public async Task UploadAsync(string path, string file)
    {
        await using var stream = File.OpenRead(file);
        await client.UploadAsync(path, stream);
    }

    /// <summary>Downloads a file.</summary>
    public async Task DownloadAsync(string path, string file)
    {
        await using var stream = await client.DownloadAsync(path);
        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        await using var target = File.Create(file);
        await stream.CopyToAsync(target);
    }
}
