using CarPlay;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Primitives;
using OCTech.OBD2;
using OCTech.OBD2.Enhanced;
using OCTech.OBD2.Parameters.Responses;
using OCTech.OBD2.TroubleCodes;

namespace OCTech.AppCore.Services;

/// <summary>An alert the app shows, on the car screen when one is connected.</summary>
public sealed record AlertMessage(string Title, string Message);

/// <summary>A question the app asks, on the car screen when one is connected; the answer is sent back as a task.</summary>
public sealed record TwoButtonAsyncAlertMessage(string Title, string Message, string PositiveButtonText, string NegativeButtonText);

/// <summary>Shows the app's alerts on the car screen.</summary>
public interface ICarScreenAlertHandler
{
    Task<bool> PresentAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText);

    Task DisplayAlert(AlertMessage message) => PresentAlertAsync(message.Title, message.Message, "OK", "Close");

    Task<bool> DisplayTwoButtonAlertAsync(TwoButtonAsyncAlertMessage message) =>
        PresentAlertAsync(message.Title, message.Message, message.PositiveButtonText, message.NegativeButtonText);
}

/// <summary>The car's screen (CarPlay): its configuration of screens, its connection, and the templates it shows.</summary>
public interface ICarScreenService
{
    bool IsSupported { get; }

    string Name { get; }

    CarScreenConfiguration Configuration { get; }

    int MaxNumberOfScreens { get; }

    int MaxScreenCount => MaxNumberOfScreens;

    bool IsConnected { get; set; }

    bool IsActive { get; }

    event EventHandler<BoolEventArgs> IsConnectedChanged;

    event EventHandler ConfigurationLoaded;

    event EventHandler ConfigurationReloaded;

    void SetIsActive(bool value);

    void SetAlertHandler(ICarScreenAlertHandler alertHander);

    IReadOnlyList<CarScreenLoggableItemConfiguration> ItemConfigurations { get; }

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

/// <summary>What the user's licence allows.</summary>
public sealed record License(bool AccessServices, bool AccessFiles);

/// <summary>Tells what the user's licence allows.</summary>
public interface ILicenseService
{
    License CurrentLicense { get; }
}

/// <summary>The licence: the app's services when the app is licensed, files when the licence server grants them.</summary>
public sealed class LicenseService(IApplicationLicenseValidator licenseValidator) : ILicenseService
{
    public License CurrentLicense => new(licenseValidator.IsLicensed, LicenseServer.LicenseServerClient.IsFileAccessGranted());
}

/// <summary>Gives the enhanced diagnostics of the vehicle connected.</summary>
public interface IEnhancedDiagnosticService
{
    EnhancedDiagnostic? EnhancedDiagnostics { get; }
}

/// <inheritdoc />
public sealed class EnhancedDiagnosticService : IEnhancedDiagnosticService
{
    public EnhancedDiagnostic? EnhancedDiagnostics { get; set; }
}
