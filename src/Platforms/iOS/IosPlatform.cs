/*
 * Runs once after launch on iOS: it records the version, installs the scene, notification and
 * magnetometer handlers, and connects CarPlay when asked to.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices.Sensors;
using OCTech.Core.Logging;
using UIKit;
using UserNotifications;

namespace OBDFusion.Platforms.iOS;

/// <summary>
/// What the iOS app delegate does once the app has launched.
/// </summary>
public static class IosPlatform
{
    public static void Start(IServiceProvider services, IReadOnlyList<string> arguments)
    {
        VersionTracking.Default.Track();
        // An existing scene delegate is kept, and First throws when there is no window scene.
        UIApplication.SharedApplication.ConnectedScenes.OfType<UIWindowScene>().First().Delegate ??= new DeviceSceneDelegate();
        UNUserNotificationCenter.Current.Delegate = new UserNotificationCenterDelegate();
        Magnetometer.SetDefault(new MagnetometeriOS(services.GetService<IMessageLogService>()));
        // The CarPlay head unit is connected only when the launch arguments contain "--carplay".
        if (arguments.Contains("--carplay"))
        {
            CarPlayHeadUnit.Connect();
        }
    }
}
