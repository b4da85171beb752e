using OCTech.AppCore.Connection;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.PIDs;
using OCTech.AppCore.Primitives;
using OCTech.Core.IO;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Progress;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;
using OCTech.Utilities.TripManagement;
using AppCoreColor = OCTech.Core.Graphics.Color;

namespace OCTech.AppCore.Services;

/// <summary>
/// Shows the app's dialogs, one at a time, and returns what the user chose.
/// </summary>
public interface IDialogService
{
    /// <summary>Gets a value indicating whether a dialog can be shown now.</summary>
    bool IsInPresentableState { get; }

    /// <summary>Gets a value indicating whether a dialog is shown.</summary>
    bool IsPresentingDialog { get; }

    Task<ContactSupportInformation> DisplayContactSupportDialogAsync();

    Task DisplayInvalidRegistrationDialogAsync();

    Task DisplayNotAuthorizedDialogAsync();

    Task<IDiscoveredBleDevice> DisplayBluetoothLEAsync();

    Task DisplayLegalScreensAsync();

    Task<string?> ShowAccountModalAsync();

    Task DisplayAlertAsync(string title, string message);

    Task<bool> DisplayConfirmationAsync(string title, string message);

    Task<bool> DisplayAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText, AlertPriority priority);

    Task<bool> DisplayAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText, string neutralButtonText);

    Task<ActionSheetResult> DisplayActionSheetAsync(string title, string? cancel, string? destruction, params string[] buttons);

    Task<string?> DisplayPromptAsync(string title, string? message, string? initialValue);

    Task DisplayProcessAsync(ConnectionProgressHandler handler);

    Task DismissConnectionProgressDialogAsync();

    Task DisplayProgressAsync(ProgressViewModel viewModel);

    Task<IProgressView> DisplayProgressDialogAsync(string statusMessage);

    Task<IProgressBarView?> DisplayProgressBarAsync(string title, string? statusMessage, CancellationTokenSource cancellationTokenSource);

    Task<IFileResult?> PickFileAsync(PickerFileType fileType, string title);

    Task<EnhancedNetworkSelectionResult?> DisplayNetworkSelectionAsync(NetworkType networkType);

    Task<AppCoreColor?> DisplayColorPickerAsync(AppCoreColor initialColor, IErrorService errorService);

    Task<bool> DisplayTripFilterAsync(TripFilter tripFilter);

    Task<TripTag?> DisplayTripTagPickerAsync(TripTag? selectedTag);

    Task DisplayTripEventSelectionAsync(TripEventType[] allEventTypes, HashSet<TripEventType> eventTypesFilter);

    Task<SingleOptionItem?> DisplayListAsync(string title, Func<Task<List<(Uri url, string title)>>> filterItems);

    Task<MultipleOptionItem[]> DisplayMultipleOptionSelector<T>(IEnumerable<T> items, Func<T, bool> isItemSelected, string title) where T : MultipleOptionItem;

    Task<ILoggableItemSelectionResult?> DisplayPidSelectorAsync(bool isSingleSelection, LoggableItemSelectionOptions options, Func<LoggableItem, bool> isItemSelected);

    /// <summary>Shows a message with an OK button.</summary>
    Task ShowMessageDialogAsync(string title, string message);

    /// <summary>Shows an alert that the user, or the caller, closes.</summary>
    Task ShowCloseableAlertAsync(string title, string message, string closeButtonText, string? cancelButtonText, bool closeOnTap);

    /// <summary>Shows a spinner with a message until the returned dialog is closed.</summary>
    Task<ICloseableMessageDialog> ShowSpinning(string title, string message);

    /// <summary>Asks for a text; returns null when cancelled.</summary>
    Task<string?> PromptAsync(string popupTitle, string? message = null, string? value = null);

    /// <summary>Asks the user to confirm a message.</summary>
    Task<bool> ConfirmAsync(string message);

    /// <summary>Lets the user pick one of the items.</summary>
    Task<SingleOptionItem?> DisplaySingleSelectionDialogAsync(BasicServices host, string title, SingleOptionItem[]? items, SingleOptionSelectorDialogOptions? options = null);

    /// <summary>Asks the user to confirm; the category and key name the question.</summary>
    Task<bool> DisplayConfirmation(string category, string key, string title, string message, CancellationToken cancellationToken);

    /// <summary>Shows a framed message over the flyout, with a button.</summary>
    Task ShowFlyoutFrameAsync((string Title, string Subtitle) header, (string Title, string Message) body, string buttonText);
}

/// <summary>
/// Follows the app's lifecycle.
/// </summary>
public interface IAppLifecycleService
{
}
