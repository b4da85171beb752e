/*
 * Checks storage read permission, requests it only when it is not already granted, and folds the
 * final status into granted or denied.
 */
using Microsoft.Maui.ApplicationModel;
using OCTech.AppCore.Services;
using MauiPermissions = Microsoft.Maui.ApplicationModel.Permissions;

namespace OCTech.Maui.Services;

public sealed class Permissions
{
    public static Permissions Instance { get; } = new();

    public async Task<PermissionResult> CheckAndRequestStoragePermissions()
    {
        var status = await MauiPermissions.CheckStatusAsync<MauiPermissions.StorageRead>();
        if (status != PermissionStatus.Granted)
        {
            status = await MauiPermissions.RequestAsync<MauiPermissions.StorageRead>();
        }

        // Any status other than Granted, such as Limited or Restricted, counts as denied.
        return status == PermissionStatus.Granted ? PermissionResult.Granted : PermissionResult.Denied;
    }
}
