/*
 * Keeps app data files in step with a remote folder through DropboxSyncProvider, with the enabled
 * and auto-sync flags held in the platform preference store. SyncAsync uploads local files that
 * are missing remotely or newer than the remote copy, then downloads remote files that are missing
 * locally; constructing the service starts a background sync when both flags are on.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using OCTech.AppCore.Services;

namespace OCTech.Utilities.Sync;

public interface ICloudSyncService
{
    bool IsSyncEnabled { get; }

    bool IsAutoSyncEnabled { get; }

    bool IsLinked { get; }

    Task SetSyncEnabledAsync(bool enabled);

    Task SetAutoSyncEnabledAsync(bool enabled);
}

public class CloudSyncService : ICloudSyncService
{
    /// <summary>
    /// Prefers the provider registered with the running app's services and builds its own when
    /// there is none.
    /// </summary>
    readonly DropboxSyncProvider provider = IPlatformApplication.Current?.Services.GetService<DropboxSyncProvider>() ?? new();

    public CloudSyncService()
    {
        // Faulted startup syncs only have their exception observed, so the failure is not
        // rethrown.
        if (IsSyncEnabled && IsAutoSyncEnabled)
            _ = SyncAsync().ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
    }

    public bool IsSyncEnabled => Preferences.Default.Get("CloudSyncEnabled", false);

    public bool IsAutoSyncEnabled => Preferences.Default.Get("CloudAutoSyncEnabled", false);

    public bool IsLinked => true;

    public async Task SetSyncEnabledAsync(bool enabled)
    {
        // The flag is stored only after the sync finishes, so a failing sync leaves it unchanged.
        if (enabled)
            await SyncAsync();

        Preferences.Default.Set("CloudSyncEnabled", enabled);
    }

    public async Task SetAutoSyncEnabledAsync(bool enabled)
    {
        if (enabled && IsSyncEnabled)
            await SyncAsync();

        Preferences.Default.Set("CloudAutoSyncEnabled", enabled);
    }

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
