using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using OCTech.AppCore.Services;

namespace OCTech.Utilities.Sync;

/// <summary>
/// Synchronizes the app's files with a cloud account: when turned on, and at start when automatic synchronizing is on too.
/// </summary>
public interface ICloudSyncService
{
    bool IsSyncEnabled { get; }

    bool IsAutoSyncEnabled { get; }

    bool IsLinked { get; }

    Task SetSyncEnabledAsync(bool enabled);

    Task SetAutoSyncEnabledAsync(bool enabled);
}

/// <summary>
/// Synchronizes the files of the app's data folder with Dropbox: newer files go up, files missing here come down.
/// </summary>
public class CloudSyncService : ICloudSyncService
{
    readonly DropboxSyncProvider provider = IPlatformApplication.Current?.Services.GetService<DropboxSyncProvider>() ?? new();

    public CloudSyncService()
    {
        if (IsSyncEnabled && IsAutoSyncEnabled)
            _ = SyncAsync().ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
    }

    public bool IsSyncEnabled => Preferences.Default.Get("CloudSyncEnabled", false);

    public bool IsAutoSyncEnabled => Preferences.Default.Get("CloudAutoSyncEnabled", false);

    public bool IsLinked => true;

    /// <summary>Turns synchronizing on, which synchronizes at once, or off.</summary>
    public async Task SetSyncEnabledAsync(bool enabled)
    {
        if (enabled)
            await SyncAsync();

        Preferences.Default.Set("CloudSyncEnabled", enabled);
    }

    /// <summary>Turns synchronizing at start on, which synchronizes at once when synchronizing is on, or off.</summary>
    public async Task SetAutoSyncEnabledAsync(bool enabled)
    {
        if (enabled && IsSyncEnabled)
            await SyncAsync();

        Preferences.Default.Set("CloudAutoSyncEnabled", enabled);
    }

    /// <summary>Uploads the files that are newer here and downloads the ones missing here.</summary>
    public async Task SyncAsync()
    {
        var root = FileSystem.AppDataDirectory;
        var remote = await provider.ListFolderAsync();
        foreach (var file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).Where(f => !f.StartsWith(DropboxSyncProvider.Folder) && !f.StartsWith(FileSystem.CacheDirectory)))
        {
            var path = Path.GetRelativePath(root, file);
            if (!remote.TryGetValue(path, out var written) || written < File.GetLastWriteTimeUtc(file))
                await provider.UploadAsync(path, File.OpenRead(file));
        }

        foreach (var path in remote.Keys.Where(p => !File.Exists(Path.Combine(root, p))))
            await provider.DownloadAsync(path, Path.Combine(root, path));
    }
}
