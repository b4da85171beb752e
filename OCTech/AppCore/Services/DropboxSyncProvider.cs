/*
 * Streams the single-argument DownloadAsync result into a local file, creating its folder first
 * and overwriting any existing file.
 */
using Dropbox.Api;

namespace OCTech.AppCore.Services;

public class DropboxSyncProvider : DropboxClient
{
    public async Task DownloadAsync(string path, string file)
    {
        await using var stream = await DownloadAsync(path);
        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        await using var target = File.Create(file);
        await stream.CopyToAsync(target);
    }
}
