using Microsoft.Maui.ApplicationModel;
using OCTech.OBD2.TroubleCodes;
using OCTech.Utilities.VehicleManagement;

namespace OCTech.AppCore.Services;

/// <summary>
/// Checks that the app is used by a licensed user.
/// </summary>
public interface IApplicationLicenseValidator
{
    /// <summary>Raised when the check is done.</summary>
    event EventHandler? LicenseCheckComplete;

    /// <summary>Gets a value indicating whether the check is done.</summary>
    bool IsLicenseCheckComplete { get; }

    /// <summary>Gets a value indicating whether the app is licensed.</summary>
    bool IsLicensed { get; }

    /// <summary>Checks the licence.</summary>
    void PerformLicenseCheck();
}

/// <summary>
/// Reports how the app is used, when the user allows it.
/// </summary>
public interface IAnalyticsService
{
    /// <summary>Gets a value indicating whether the user allows analytics.</summary>
    bool ShouldCollectAnalytics { get; }

    /// <summary>Starts reporting, when allowed.</summary>
    void Initialize();

    /// <summary>Reports the trouble codes read from a vehicle.</summary>
    void ReportTroubleCodes(TroubleCodeGroup troubleCodes, Vehicle vehicle);

    /// <summary>Reports an event.</summary>
    void ReportEvent(string eventName, IDictionary<string, string> eventParameters = null);
}

/// <summary>
/// Tells which version of the app runs now and which ran before.
/// </summary>
public interface ICompatibilityService
{
    /// <summary>Gets the version that runs now.</summary>
    Version CurrentVersion { get; }

    /// <summary>Gets the version that ran before, or the current one on the first launch.</summary>
    Version PreviousVersion { get; }
}

/// <summary>
/// Keeps the display on and shows or hides the status bar around a connection.
/// </summary>
public interface IDeviceDisplayService
{
    /// <summary>Shows or hides the status bar as the connection and the device say.</summary>
    void ShowOrHideStatusBar();

    /// <summary>Raised when the display's orientation, density or size changes.</summary>
    event EventHandler DisplayInfoChanged;
}

/// <summary>
/// Reads the clipboard.
/// </summary>
public interface IClipboardService
{
    /// <summary>Gets a value indicating whether the clipboard holds text.</summary>
    bool HasText { get; }
}

/// <summary>
/// Tells whether the device reaches the internet.
/// </summary>
public interface INetworkConnectivityService
{
    /// <summary>Raised when the network access changes.</summary>
    event EventHandler? ConnectivityChanged;

    /// <summary>Gets a value indicating whether the internet can be reached.</summary>
    bool HasInternetAccess { get; }
}

/// <summary>
/// Identifies the device to the app's servers.
/// </summary>
public interface IPlatformDeviceSignatureProvider
{
}

/// <summary>
/// Keeps secrets in the platform's secure storage.
/// </summary>
public interface ISecureKeyValueStore
{
    /// <summary>Gets a stored value, or null.</summary>
    Task<string?> GetValueAsync(string key);

    /// <summary>Stores a value.</summary>
    Task SetValueAsync(string key, string value);

    /// <summary>Removes a value; false when there was none.</summary>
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

/// <summary>
/// The state of a permission.
/// </summary>
public sealed record PermissionDetails(bool IsGranted, PermissionStatus PermissionStatus)
{
    /// <summary>Gets a value indicating whether the app should explain why it asks.</summary>
    public bool ShouldShowRationale { get; init; }
}

/// <summary>
/// Asks the platform for permissions; a denial shows the platform's message.
/// </summary>
public interface IPermissionService
{
    /// <summary>Asks for Bluetooth, showing how to allow it when denied.</summary>
    Task<PermissionResult> GrantWithShowDialogAsync();

    /// <summary>Asks for Bluetooth when it is not granted yet.</summary>
    Task<PermissionDetails> GrantAsync();

    /// <summary>Asks for a permission by name.</summary>
    Task<PermissionResult> RequestPermissionAsync(PermissionType permissionType);

    /// <summary>Asks for a permission, first explaining why when a rationale is given.</summary>
    Task<PermissionResult> RequestPermissionAsync(Type permissionType, string? rationaleTitle = null, string? rationaleMessage = null);

    /// <summary>Gets the state of a permission.</summary>
    Task<PermissionDetails> CheckPermissionAsync(Type permissionType);
}
