using Microsoft.Maui.ApplicationModel;
using OCTech.OBD2.TroubleCodes;
using OCTech.Utilities.VehicleManagement;

namespace OCTech.AppCore.Services;

/// <summary>Checks that the app is used by a licensed user.</summary>
public interface IApplicationLicenseValidator
{
    event EventHandler? LicenseCheckComplete;

    bool IsLicenseCheckComplete { get; }

    bool IsLicensed { get; }

    void PerformLicenseCheck();
}

/// <summary>Reports how the app is used, when the user allows it.</summary>
public interface IAnalyticsService
{
    bool ShouldCollectAnalytics { get; }

    void Initialize();

    void ReportTroubleCodes(TroubleCodeGroup troubleCodes, Vehicle vehicle);

    void ReportEvent(string eventName, IDictionary<string, string> eventParameters = null);
}

/// <summary>Tells which version of the app runs now and which ran before.</summary>
public interface ICompatibilityService
{
    Version CurrentVersion { get; }

    Version PreviousVersion { get; }
}

/// <summary>Keeps the display on and shows or hides the status bar around a connection.</summary>
public interface IDeviceDisplayService
{
    void ShowOrHideStatusBar();

    event EventHandler DisplayInfoChanged;
}

/// <summary>Reads the clipboard.</summary>
public interface IClipboardService
{
    bool HasText { get; }
}

/// <summary>Tells whether the device reaches the internet.</summary>
public interface INetworkConnectivityService
{
    event EventHandler? ConnectivityChanged;

    bool HasInternetAccess { get; }
}

/// <summary>Identifies the device to the app's servers.</summary>
public interface IPlatformDeviceSignatureProvider
{
}

/// <summary>Keeps secrets in the platform's secure storage.</summary>
public interface ISecureKeyValueStore
{
    Task<string?> GetValueAsync(string key);

    Task SetValueAsync(string key, string value);

    bool RemoveValue(string key);
}

/// <summary>The result of asking for a permission.</summary>
public enum PermissionResult
{
    Granted,
    Denied,
    Unknown,
}

/// <summary>The permissions the app asks for by name.</summary>
public enum PermissionType
{
    ShowNotification,
    Bluetooth,
    Location,
}

/// <summary>The platforms the app runs on.</summary>
public enum PlatformOSType
{
    iOS,
    Android,
    MacCatalyst,
    WinUI,
}

/// <summary>The state of a permission.</summary>
public sealed record PermissionDetails(bool IsGranted, PermissionStatus PermissionStatus)
{
    public bool ShouldShowRationale { get; init; }
}

/// <summary>Asks the platform for permissions; a denial shows the platform's message.</summary>
public interface IPermissionService
{
    Task<PermissionResult> GrantWithShowDialogAsync();

    Task<PermissionDetails> GrantAsync();

    Task<PermissionResult> RequestPermissionAsync(PermissionType permissionType);

    Task<PermissionResult> RequestPermissionAsync(Type permissionType, string? rationaleTitle = null, string? rationaleMessage = null);

    Task<PermissionDetails> CheckPermissionAsync(Type permissionType);
}
