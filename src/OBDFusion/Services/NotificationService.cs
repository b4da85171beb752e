/*
 * Shows a local notification only after the notification permission is granted. It asks for
 * permission on every call, silently skips a denied request or a missing notification center, and
 * swallows all errors.
 */
using OCTech.AppCore.Notifications;
using OCTech.AppCore.Services;

namespace OBDFusion.Services;

public sealed class NotificationService(IPermissionService permissionService) : INotificationService
{
    private readonly IPermissionService permissionService = permissionService;

    public async Task ShowAsync(Notification notification)
    {
        try
        {
            PermissionResult result = await permissionService.RequestPermissionAsync(PermissionType.ShowNotification);
            if (result != PermissionResult.Granted)
            {
                return;
            }

            if(MauiAppCompatWrapper.LocalNotificationCenter is not null)
            {
                // Built per call around the current center, so a center set later is still picked
                // up.
                LocalNotificationCenterWrapper wrapper = new(MauiAppCompatWrapper.LocalNotificationCenter);
                await wrapper.Show(notification);
            }
        }
        catch (Exception)
        {
        }
    }
}
