/*
 * Platform service contracts (license checks, analytics, version info, display, clipboard,
 * connectivity, secure storage, permissions) together with the enums and the record their results
 * use.
 */
using Microsoft.Maui.ApplicationModel;
using OCTech.OBD2.TroubleCodes;
using OCTech.Utilities.VehicleManagement;

namespace OCTech.AppCore.Services;

public interface IApplicationLicenseValidator
{
    /// <summary>
    /// Raised once PerformLicenseCheck finishes; IsLicenseCheckComplete gives the same state for
    /// callers that subscribe late.
    /// </summary>
    event EventHandler? LicenseCheckComplete;

    bool IsLicenseCheckComplete { get; }

    bool IsLicensed { get; }

    void PerformLicenseCheck();
}

public interface IAnalyticsService
{
    bool ShouldCollectAnalytics { get; }

    void Initialize();

    void ReportTroubleCodes(TroubleCodeGroup troubleCodes, Vehicle vehicle);

    /// <summary>
    /// Event parameters are optional and default to null.
    /// </summary>
    void ReportEvent(string eventName, IDictionary<string, string> eventParameters = null);
}

public interface ICompatibilityService
{
    Version CurrentVersion { get; }

    Version PreviousVersion { get; }
}

public interface IDeviceDisplayService
{
    void ShowOrHideStatusBar();

    event EventHandler DisplayInfoChanged;
}

public interface IClipboardService
{
    bool HasText { get; }
}

public interface INetworkConnectivityService
{
    event EventHandler? ConnectivityChanged;

    bool HasInternetAccess { get; }
}

public interface IPlatformDeviceSignatureProvider
{
}

public interface ISecureKeyValueStore
{
    Task<string?> GetValueAsync(string key);

    Task SetValueAsync(string key, string value);

    /// <summary>
    /// Synchronous, unlike the async get and set, and returns a bool result.
    /// </summary>
    bool RemoveValue(string key);
}

public enum PermissionResult
{
    Granted,
    Denied,
    Unknown,
}

public enum PermissionType
{
    ShowNotification,
    Bluetooth,
    Location,
}

public enum PlatformOSType
{
    iOS,
    Android,
    MacCatalyst,
    WinUI,
}

/// <summary>
/// Pairs a granted flag with the MAUI PermissionStatus. ShouldShowRationale can only be set at
/// construction and defaults to false.
/// </summary>
public sealed record PermissionDetails(bool IsGranted, PermissionStatus PermissionStatus)
{
    public bool ShouldShowRationale { get; init; }
}

public interface IPermissionService
{
    Task<PermissionResult> GrantWithShowDialogAsync();

    Task<PermissionDetails> GrantAsync();

    Task<PermissionResult> RequestPermissionAsync(PermissionType permissionType);

    /// <summary>
    /// Accepts a permission type plus optional rationale title and message.
    /// </summary>
    Task<PermissionResult> RequestPermissionAsync(Type permissionType, string? rationaleTitle = null, string? rationaleMessage = null);

    Task<PermissionDetails> CheckPermissionAsync(Type permissionType);
}
