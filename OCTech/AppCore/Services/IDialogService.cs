/*
 * Declares the dialogs and pickers the app can show, from alerts, prompts and confirmations to
 * progress views, file and network pickers, and color, trip and PID selectors. Each call is
 * asynchronous and its Task completes with the user's answer where one is returned; nullable
 * results leave room for no value, so callers must handle null. IsInPresentableState and
 * IsPresentingDialog let callers check state before opening another dialog. IAppLifecycleService
 * declares no members.
 */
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

public interface IDialogService
{
    bool IsInPresentableState { get; }

    bool IsPresentingDialog { get; }

    Task<ContactSupportInformation> DisplayContactSupportDialogAsync();

    Task DisplayInvalidRegistrationDialogAsync();

    Task DisplayNotAuthorizedDialogAsync();

    Task<IDiscoveredBleDevice> DisplayBluetoothLEAsync();

    Task DisplayLegalScreensAsync();

    Task<string?> ShowAccountModalAsync();

    Task DisplayAlertAsync(string title, string message);

    Task<bool> DisplayConfirmationAsync(string title, string message);

    /// <summary>
    /// Unlike the two-argument overload, the button-text overloads return a bool.
    /// </summary>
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

    /// <summary>
    /// Returns no value, so any selection can reach the caller only through the objects passed in,
    /// such as the filter set.
    /// </summary>
    Task DisplayTripEventSelectionAsync(TripEventType[] allEventTypes, HashSet<TripEventType> eventTypesFilter);

    /// <summary>
    /// Items come from an asynchronous callback yielding url and title pairs.
    /// </summary>
    Task<SingleOptionItem?> DisplayListAsync(string title, Func<Task<List<(Uri url, string title)>>> filterItems);

    /// <summary>
    /// Generic over the item type, but returns plain MultipleOptionItem values.
    /// </summary>
    Task<MultipleOptionItem[]> DisplayMultipleOptionSelector<T>(IEnumerable<T> items, Func<T, bool> isItemSelected, string title) where T : MultipleOptionItem;

    Task<ILoggableItemSelectionResult?> DisplayPidSelectorAsync(bool isSingleSelection, LoggableItemSelectionOptions options, Func<LoggableItem, bool> isItemSelected);

    Task ShowMessageDialogAsync(string title, string message);

    Task ShowCloseableAlertAsync(string title, string message, string closeButtonText, string? cancelButtonText, bool closeOnTap);

    Task<ICloseableMessageDialog> ShowSpinning(string title, string message);

    Task<string?> PromptAsync(string popupTitle, string? message = null, string? value = null);

    Task<bool> ConfirmAsync(string message, string accept, string cancel);

    /// <summary>
    /// The only member taking the BasicServices host; items may be null.
    /// </summary>
    Task<SingleOptionItem?> DisplaySingleSelectionDialogAsync(BasicServices host, string title, SingleOptionItem[]? items, SingleOptionSelectorDialogOptions? options = null);

    Task<bool> DisplayConfirmation(string category, string key, string title, string message, CancellationToken cancellationToken);

    /// <summary>
    /// Tuples group the header's title and subtitle and the body's title and message.
    /// </summary>
    Task ShowFlyoutFrameAsync((string Title, string Subtitle) header, (string Title, string Message) body, string buttonText);
}

public interface IAppLifecycleService
{
}
