using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using OCTech.AppCore.Services;

namespace OCTech.Utilities.Sync;

/// <summary>
/// Synchronizes the app's files with a cloud account.
/// </summary>
public interface ICloudSyncService
{
    /// <summary>Gets a value indicating whether the files are synchronized.</summary>
    bool IsSyncEnabled { get; }

    /// <summary>Gets a value indicating whether the files are synchronized when the app starts.</summary>
    bool IsAutoSyncEnabled { get; }

    /// <summary>Gets a value indicating whether the app is linked to an account.</summary>
    bool IsLinked { get; }

    /// <summary>Turns synchronizing on, which synchronizes now, or off.</summary>
    Task SetSyncEnabledAsync(bool enabled);

    /// <summary>Turns synchronizing at start on, which synchronizes now, or off.</summary>
    Task SetAutoSyncEnabledAsync(bool enabled);
}

/// <summary>
/// Synchronizes the files of the app's data folder with Dropbox: newer files go up, files missing here come down.
/// </summary>
public class CloudSyncService : ICloudSyncService
{
    readonly DropboxSyncProvider provider = IPlatformApplication.Current?.Services.GetService<DropboxSyncProvider>() ?? new();

    /// <summary>
    /// Initializes a new instance of the <see cref="CloudSyncService"/> class; synchronizes at once when automatic synchronizing is on.
    /// </summary>
    public CloudSyncService()
    {
        if (IsSyncEnabled && IsAutoSyncEnabled)
            _ = SyncAsync().ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
    }

    /// <inheritdoc />
    public bool IsSyncEnabled => Preferences.Default.Get("CloudSyncEnabled", false);

    /// <inheritdoc />
    public bool IsAutoSyncEnabled => Preferences.Default.Get("CloudAutoSyncEnabled", false);

    /// <inheritdoc />
    public bool IsLinked => provider.IsLinked;

    /// <inheritdoc />
    public async Task SetSyncEnabledAsync(bool enabled)
    {
        if (enabled)
            await SyncAsync();

        Preferences.Default.Set("CloudSyncEnabled", enabled);
    }

    /// <inheritdoc />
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
        var remote = await provider.ListAsync();
        foreach (var file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).Where(f => !f.StartsWith(provider.Folder) && !f.StartsWith(FileSystem.CacheDirectory)))
        {
            var path = Path.GetRelativePath(root, file);
            if (!remote.TryGetValue(path, out var written) || written < File.GetLastWriteTimeUtc(file))
                await provider.UploadAsync(path, file);
        }

        foreach (var path in remote.Keys.Where(p => !File.Exists(Path.Combine(root, p))))
            await provider.DownloadAsync(path, Path.Combine(root, path));
    }
}
