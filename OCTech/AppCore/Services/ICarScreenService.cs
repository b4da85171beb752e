/*
 * Defines the contract the app uses to drive a car screen: its configurations, connection state,
 * CarPlay templates and PID data. Alerts reach the platform through an alert handler, and both
 * alert records end up in that handler's single PresentAlertAsync method. The file also holds a
 * license snapshot built from two sources and a settable holder for enhanced diagnostic data.
 */
using CarPlay;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Primitives;
using OCTech.OBD2.Enhanced;
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.TroubleCodes;

namespace OCTech.AppCore.Services;

public sealed record AlertMessage(string Title, string Message);

public sealed record TwoButtonAsyncAlertMessage(string Title, string Message, string PositiveButtonText, string NegativeButtonText);

public interface ICarScreenAlertHandler
{
    Task<bool> PresentAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText);

    /// <summary>
    /// Uses fixed "OK" and "Close" button labels. The Task&lt;bool&gt; from PresentAlertAsync is
    /// returned as a plain Task, so callers can await the alert but cannot see which button was
    /// chosen.
    /// </summary>
    Task DisplayAlert(AlertMessage message) => PresentAlertAsync(message.Title, message.Message, "OK", "Close");

    /// <summary>
    /// Passes the record's own button labels straight through, so the result is whatever
    /// PresentAlertAsync reports for the positive and negative buttons.
    /// </summary>
    Task<bool> DisplayTwoButtonAlertAsync(TwoButtonAsyncAlertMessage message) =>
        PresentAlertAsync(message.Title, message.Message, message.PositiveButtonText, message.NegativeButtonText);
}

public interface ICarScreenService
{
    bool IsSupported { get; }

    string Name { get; }

    CarScreenConfiguration Configuration { get; }

    int MaxNumberOfScreens { get; }

    /// <summary>
    /// Default implementation that only forwards to MaxNumberOfScreens, so an implementer supplies
    /// just one of the two.
    /// </summary>
    int MaxScreenCount => MaxNumberOfScreens;

    /// <summary>
    /// Settable, unlike IsActive, which changes only through SetIsActive.
    /// </summary>
    bool IsConnected { get; set; }

    bool IsActive { get; }

    event EventHandler<BoolEventArgs> IsConnectedChanged;

    event EventHandler ConfigurationLoaded;

    event EventHandler ConfigurationReloaded;

    void SetIsActive(bool value);

    void SetAlertHandler(ICarScreenAlertHandler alertHander);

    IReadOnlyList<CarScreenLoggableItemConfiguration> ItemConfigurations { get; }

    /// <summary>
    /// Alias that returns the same list as ItemConfigurations.
    /// </summary>
    IReadOnlyList<CarScreenLoggableItemConfiguration> Screens => ItemConfigurations;

    CarScreenLoggableItemConfiguration? ActiveConfiguration { get; }

    Task<CarScreenLoggableItemConfiguration> AddScreenConfiguration(string name);

    void RemoveScreen(CarScreenLoggableItemConfiguration configuration);

    void ClearAllScreens();

    Task UpdateConfiguration(CarScreenLoggableItemConfiguration configuration);

    void SetConfiguration(CarScreenLoggableItemConfiguration configuration);

    bool IsCarPlayController { get; }

    CPListTemplate BuildGaugeGridTemplate();

    CPListTemplate BuildGaugeListTemplate();

    CPListTemplate BuildTroubleCodesListTemplate();

    CPGridTemplate BuildActionsTemplate(params CPGridButton[] buttons);

    IEnumerable<ICPListTemplateItem> BuildTroubleCodeListItems(TroubleCodeGroup codeGroup, bool showNoCodesItem);

    void UpdatePidData(PIDResponse pidResponse);

    void RemoveAnyInvalidOrStalePidData();
}

public sealed record License(bool AccessServices, bool AccessFiles);

public interface ILicenseService
{
    License CurrentLicense { get; }
}

public sealed class LicenseService(IApplicationLicenseValidator licenseValidator) : ILicenseService
{
    /// <summary>
    /// A new License is built on every read, querying the validator and the license server client
    /// each time. Two reads can therefore differ if either source changes in between.
    /// </summary>
    public License CurrentLicense => new(licenseValidator.IsLicensed, LicenseServer.LicenseServerClient.IsFileAccessGranted());
}

public interface IEnhancedDiagnosticService
{
    EnhancedDiagnostic? EnhancedDiagnostics { get; }
}

public sealed class EnhancedDiagnosticService : IEnhancedDiagnosticService
{
    /// <summary>
    /// The setter is public only on the class, so code holding the interface can read the value but
    /// not replace it.
    /// </summary>
    public EnhancedDiagnostic? EnhancedDiagnostics { get; set; }
}
