/*
 * Asks for and checks runtime permissions through MAUI's Permissions API, turning platform
 * statuses into the app's permission results. Bluetooth has two dedicated paths: one shows a
 * platform-specific explanation on denial, the other checks before prompting. Other permissions
 * are created by type, so any type passed in must be a BasePermission with a parameterless
 * constructor.
 */
using OCTech.AppCore.Services;
using OCTech.Utilities;
using OCTech.Utilities.Services;
using Microsoft.Maui.ApplicationModel;

using E = OCTech.Utilities.Strings.Constants.Errors;
using P = OCTech.Utilities.Strings.Constants.Payloads;

namespace OBDFusion.Services;

internal sealed class PermissionService : IPermissionService
{
    private readonly IDialogService dialogService;
    private readonly IAppInformationService appInformationService;
    private readonly IMainThreadService mainThreadService;

    public PermissionService(IDialogService dialogService, IAppInformationService appInformationService, IMainThreadService mainThreadService)
    {
        this.dialogService = dialogService;
        this.appInformationService = appInformationService;
        this.mainThreadService = mainThreadService;
    }

    /// <summary>
    /// Always prompts for Bluetooth; only Granted and Denied get their own results, and any other
    /// status maps to Unknown.
    /// </summary>
    async Task<PermissionResult> IPermissionService.GrantWithShowDialogAsync()
    {
        PermissionStatus status = await Permissions.RequestAsync<Permissions.Bluetooth>();
        
        if (status == PermissionStatus.Granted)
        {
            return PermissionResult.Granted;
        }

        if (status == PermissionStatus.Denied)
        {
            // The platform check chooses between the iOS and Android wording of the denial message
            // and its payload text.
            bool isIos = this.appInformationService.RunningPlatform(PlatformOSType.iOS);

            string msg = isIos
                ? $"{E.ERR_BLUETOOTH_PERMISSION_IOS}\n\n{P.BLUETOOTH_PERMISSION_IOS}"
                : $"{E.ERR_BLUETOOTH_PERMISSION_ANDROID}\n\n{P.BLUETOOTH_PERMISSION_ANDROID}";

            // The dialog isn't awaited, so Denied is returned while the message may still be on
            // screen.
            _ = this.dialogService.ShowMessageDialogAsync(string.Empty, msg);

            return PermissionResult.Denied;
        }

        // Unknown/Restricted etc.
        return PermissionResult.Unknown;
    }

    async Task<PermissionDetails> IPermissionService.GrantAsync()
    {
        // Checking first means the system prompt only appears when Bluetooth isn't already
        // granted.
        PermissionStatus blePermission = await Permissions.CheckStatusAsync<Permissions.Bluetooth>();
        
        if (blePermission is not PermissionStatus.Granted)
        {
            blePermission = await Permissions.RequestAsync<Permissions.Bluetooth>();
        }

        return new PermissionDetails(blePermission == PermissionStatus.Granted, blePermission);
    }

    /// <summary>
    /// Bluetooth and Location map to their permission types; any other enum value falls back to
    /// post notifications.
    /// </summary>
    public Task<PermissionResult> RequestPermissionAsync(PermissionType permissionType) => this.RequestPermissionAsync(permissionType switch
    {
        PermissionType.Bluetooth => typeof(Permissions.Bluetooth),
        PermissionType.Location => typeof(Permissions.LocationWhenInUse),
        _ => typeof(Permissions.PostNotifications),
    });

    public async Task<PermissionResult> RequestPermissionAsync(Type permissionType, string? rationaleTitle = null, string? rationaleMessage = null)
    {
        if (rationaleMessage != null)
        {
            // The rationale is shown and awaited before the system prompt, with an empty title
            // when none is given.
            await this.dialogService.ShowMessageDialogAsync(rationaleTitle ?? string.Empty, rationaleMessage);
        }

        PermissionStatus status = await ((Permissions.BasePermission)Activator.CreateInstance(permissionType)!).RequestAsync();

        return status switch
        {
            PermissionStatus.Granted => PermissionResult.Granted,
            PermissionStatus.Denied => PermissionResult.Denied,
            _ => PermissionResult.Unknown,
        };
    }

    public async Task<PermissionDetails> CheckPermissionAsync(Type permissionType)
    {
        var permission = (Permissions.BasePermission)Activator.CreateInstance(permissionType)!;
        PermissionStatus status = await permission.CheckStatusAsync();

        // Reads the status without prompting and also records whether a rationale should be shown.
        return new PermissionDetails(status == PermissionStatus.Granted, status) { ShouldShowRationale = permission.ShouldShowRationale() };
    }
}
