using CarPlay;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Primitives;
using OCTech.OBD2;
using OCTech.OBD2.Enhanced;
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.TroubleCodes;

namespace OCTech.AppCore.Services;

/// <summary>
/// An alert the app shows, on the car screen when one is connected.
/// </summary>
public sealed record AlertMessage(string Title, string Message);

/// <summary>
/// A question the app asks, on the car screen when one is connected; the answer is sent back as a task.
/// </summary>
public sealed record TwoButtonAsyncAlertMessage(string Title, string Message, string PositiveButtonText, string NegativeButtonText);

/// <summary>
/// Shows the app's alerts on the car screen.
/// </summary>
public interface ICarScreenAlertHandler
{
    /// <summary>Shows an alert with two buttons; true when the positive one is chosen.</summary>
    Task<bool> PresentAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText);

    /// <summary>Shows an alert.</summary>
    Task DisplayAlert(AlertMessage message) => PresentAlertAsync(message.Title, message.Message, "OK", "Close");

    /// <summary>Asks a question; true when the positive button is chosen.</summary>
    Task<bool> DisplayTwoButtonAlertAsync(TwoButtonAsyncAlertMessage message) =>
        PresentAlertAsync(message.Title, message.Message, message.PositiveButtonText, message.NegativeButtonText);
}

/// <summary>
/// The car's screen (CarPlay): its configuration of screens, its connection, and the templates it shows.
/// </summary>
public interface ICarScreenService
{
    bool IsSupported { get; }

    string Name { get; }

    CarScreenConfiguration Configuration { get; }

    int MaxNumberOfScreens { get; }

    /// <summary>Gets the most screens the user can add.</summary>
    int MaxScreenCount => MaxNumberOfScreens;

    bool IsConnected { get; set; }

    bool IsActive { get; }

    event EventHandler<BoolEventArgs> IsConnectedChanged;

    event EventHandler ConfigurationLoaded;

    event EventHandler ConfigurationReloaded;

    void SetIsActive(bool value);

    void SetAlertHandler(ICarScreenAlertHandler alertHander);

    /// <summary>Gets the screens.</summary>
    IReadOnlyList<CarScreenLoggableItemConfiguration> ItemConfigurations { get; }

    /// <summary>Gets the screens.</summary>
    IReadOnlyList<CarScreenLoggableItemConfiguration> Screens => ItemConfigurations;

    /// <summary>Gets the screen the scan tool reads.</summary>
    CarScreenLoggableItemConfiguration? ActiveConfiguration { get; }

    Task<CarScreenLoggableItemConfiguration> AddScreenConfiguration(string name);

    void RemoveScreen(CarScreenLoggableItemConfiguration configuration);

    void ClearAllScreens();

    Task UpdateConfiguration(CarScreenLoggableItemConfiguration configuration);

    /// <summary>Makes a screen the one the scan tool reads and the car screen shows.</summary>
    void SetConfiguration(CarScreenLoggableItemConfiguration configuration);

    /// <summary>Gets a value indicating whether the car screen is CarPlay.</summary>
    bool IsCarPlayController { get; }

    /// <summary>Builds the tab of the active screen's values, as gauges.</summary>
    CPListTemplate BuildGaugeGridTemplate();

    /// <summary>Builds the tab of the active screen's values, as a list.</summary>
    CPListTemplate BuildGaugeListTemplate();

    /// <summary>Builds the list the trouble codes are shown in.</summary>
    CPListTemplate BuildTroubleCodesListTemplate();

    /// <summary>Builds the tab of action buttons.</summary>
    CPGridTemplate BuildActionsTemplate(params CPGridButton[] buttons);

    /// <summary>Builds a row per trouble code, as the trouble-code configuration says.</summary>
    IEnumerable<ICPListTemplateItem> BuildTroubleCodeListItems(TroubleCodeGroup codeGroup, bool showNoCodesItem);

    /// <summary>Shows a value read on the rows of its PID.</summary>
    void UpdatePidData(PIDResponse pidResponse);

    /// <summary>Shows values that were not read again for a while as missing.</summary>
    void RemoveAnyInvalidOrStalePidData();
}

/// <summary>
/// What the user's licence allows.
/// </summary>
public sealed record License(bool AccessServices, bool AccessFiles);

/// <summary>
/// Tells what the user's licence allows.
/// </summary>
public interface ILicenseService
{
    /// <summary>Gets the licence.</summary>
    License CurrentLicense { get; }
}

/// <summary>
/// The licence: the app's services when the app is licensed, files when the licence server grants them.
/// </summary>
public sealed class LicenseService(IApplicationLicenseValidator licenseValidator) : ILicenseService
{
    /// <inheritdoc />
    public License CurrentLicense => new(licenseValidator.IsLicensed, LicenseServer.LicenseServerClient.IsFileAccessGranted());
}

/// <summary>
/// Gives the enhanced diagnostics of the vehicle connected.
/// </summary>
public interface IEnhancedDiagnosticService
{
    /// <summary>Gets the enhanced diagnostics loaded, or null.</summary>
    EnhancedDiagnostic? EnhancedDiagnostics { get; }
}

/// <inheritdoc />
public sealed class EnhancedDiagnosticService : IEnhancedDiagnosticService
{
    /// <inheritdoc />
    public EnhancedDiagnostic? EnhancedDiagnostics { get; set; }
}
