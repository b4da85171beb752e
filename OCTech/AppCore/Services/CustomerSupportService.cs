/*
 * Opens the platform mail composer with a support message. The body adds the app name and version,
 * the platform, the device idiom and the user's reply address.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using OCTech.AppCore.Primitives;

namespace OCTech.AppCore.Services;

public abstract class CustomerSupportService
{
    public const string SupportEmailAddress = "support@obdfusion.com";

    public async Task<bool> ContactSupportAsync(ContactSupportInformation information)
    {
        var message = new EmailMessage
        {
            Subject = $"{AppInfo.Current.Name} support",
            Body = $"{information.Message}\n\n{AppInfo.Current.Name} {AppInfo.Current.VersionString} on {DeviceInfo.Current.Platform} ({DeviceInfo.Current.Idiom})\nReply to: {information.Email}",
            To = [SupportEmailAddress],
        };
        // When composing is unsupported, nothing is composed and WasSent keeps its previous value,
        // which is what gets returned.
        if (Email.Default.IsComposeSupported)
        {
            await Email.Default.ComposeAsync(message);
            information.WasSent = true;
        }

        return information.WasSent;
    }
}
