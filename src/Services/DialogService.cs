/*
 * Shows the app's dialogs, modal pages and file picker, and returns whatever result each one hands
 * back. Most calls go through a private DialogTracker, which lets only one dialog session be
 * active at a time and queues the rest. The work inside each session runs on the main thread
 * through MAUI's MainThread. Some calls skip the tracker: the Bluetooth scan, the legal screens,
 * the connection-progress dismissal and the file picker, plus the plain alerts, which go through
 * DialogQueue.Instance instead. The connectionProgressDialog field links DisplayProcessAsync to
 * DismissConnectionProgressDialogAsync, so only one connection-progress dialog is requested until
 * it is dismissed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using OBDFusion.Common;
using OCTech.AppCore.Connection;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.PIDs;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Core.IO;
using OCTech.Maui;
using OCTech.Maui.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Messages;
using OCTech.Mvvm.ViewModels.Progress;
using OCTech.Mvvm.ViewModels.Selection;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;
using OCTech.Utilities;
using OCTech.Utilities.TripManagement;
using Color = OCTech.Core.Graphics.Color;

namespace OBDFusion.Services;

/// <summary>
/// Represents a service for handling dialogs.
/// </summary>
internal sealed class DialogService : IDialogService
{
    /// <summary>
    /// Performs every shell navigation this service starts, both modal and non-modal, and also
    /// updates the page title for the progress bar.
    /// </summary>
    private readonly INavigationService navigationService;
    private readonly IMessenger messenger;
    private readonly IServiceProvider serviceProvider;
    /// <summary>
    /// Created per service instance, so only dialogs routed through this instance wait on each
    /// other; calls that go through DialogQueue.Instance or straight to the navigation service are
    /// not ordered by it.
    /// </summary>
    private readonly DialogTracker dialogTracker;
    /// <summary>
    /// Holds the handler of the requested connection-progress dialog. It is set in
    /// DisplayProcessAsync and cleared in DismissConnectionProgressDialogAsync, and while it is
    /// non-null further DisplayProcessAsync calls do nothing.
    /// </summary>
    private ConnectionProgressHandler? connectionProgressDialog;
    private bool isDisplayingCommunicationErrorDialog;
    private IAppLifecycleService? _appLifecycleService;

    /// <summary>
    /// Initializes a new instance of the <see cref="DialogService" /> class.
    /// </summary>
    /// <param name="navigationService">The navigation service.</param>
    /// <param name="messenger">The messager.</param>
    /// <param name="serviceProvider">The service provider.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DialogService(INavigationService navigationService, IMessenger messenger, IServiceProvider serviceProvider)
    {
        this.navigationService = navigationService;
        this.messenger = messenger;
        this.serviceProvider = serviceProvider;
        // Every dialog session of this service shares this one tracker.
        this.dialogTracker = new DialogTracker();
    }

    /// <inheritdoc />
    public bool IsInPresentableState { [MethodImpl(MethodImplOptions.NoInlining)] get => RouteTable.CurrentPage() is { Window: not null }; }

    /// <inheritdoc />
    public bool IsPresentingDialog { [MethodImpl(MethodImplOptions.NoInlining)] get => this.dialogTracker.IsDisplayingAlertOrPopup; }

    /// <summary>
    /// Represents a result for the file explorer.
    /// </summary>
    private sealed class MauiFileResult : IFileResult
    {
        /// <summary>
        /// The wrapped platform picker result; only its FileName is exposed to callers.
        /// </summary>
        private readonly FileResult fileResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="MauiFileResult" /> class.
        /// </summary>
        /// <param name="fileResult">The platform specific file result object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal MauiFileResult(FileResult fileResult) => this.fileResult = fileResult;

        /// <inheritdoc />
        public string FileName => this.fileResult.FileName;
    }

    /// <summary>
    /// Represents the state of a multi-threaded dialog.
    /// </summary>
    private sealed class DialogTracker
    {
        /// <summary>
        /// Guards the check-and-set in BeginDialogSessionAsync and the take-and-clear in
        /// SignalTaskCompletionSourceComplete, so two callers cannot both see an empty slot and
        /// start sessions together.
        /// </summary>
        private readonly Lock newTaskCompletionSourceSyncLock = new();
        /// <summary>
        /// Non-null for the whole of an active session. Its task completes when that session ends,
        /// which wakes every caller waiting to begin its own session.
        /// </summary>
        private TaskCompletionSource? activeDialogTaskCompletionSource;

        /// <summary>
        /// Evaluated once when the tracker is created; on these two platforms
        /// BeginDialogSessionAsync polls instead of only awaiting the active task.
        /// </summary>
        private bool IsiOSorMacCatalyst { [MethodImpl(MethodImplOptions.NoInlining)]  get; } = DeviceInfo.Platform == DevicePlatform.iOS || DeviceInfo.Platform == DevicePlatform.MacCatalyst;

        /// <summary>
        /// True from the moment a session begins until SignalTaskCompletionSourceComplete clears
        /// the slot; this read does not take the lock.
        /// </summary>
        internal bool IsDisplayingAlertOrPopup { [MethodImpl(MethodImplOptions.NoInlining)] get => this.activeDialogTaskCompletionSource != null; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DialogTracker() { }

        /// <summary>
        /// Displays the dialog.
        /// </summary>
        /// <typeparam name="T">The Type defined by the dialog trackers function.</typeparam>
        /// <param name="displayDialog">The function to display the dialog.</param>
        /// <returns>The result of the dialog.</returns>
        internal async Task<T?> DisplayDialogAsync<T>(Func<Task<T?>> displayDialog)
        {
            // Waits for any active session to end and claims the slot for this call before the
            // dialog is shown.
            await this.BeginDialogSessionAsync().ConfigureAwait(false);

            // The finally block releases the session even when displayDialog throws; otherwise the
            // slot would stay taken and every later dialog would wait forever.
            try
            {
                // The session lasts as long as the task returned by displayDialog, so a dialog
                // whose task completes only when it closes holds the slot until then.
                return await displayDialog.Invoke().ConfigureAwait(false);
            }
            finally
            {
                this.SignalTaskCompletionSourceComplete();
            }
        }

        /// <summary>
        /// Executes the given function.
        /// </summary>
        /// <param name="function">The function to execute.</param>
        /// <returns>A task to monitor progress.</returns>
        internal async Task ExecuteFunctionAsync(Func<Task> function)
        {
            // Same session pattern as DisplayDialogAsync, for work that returns no result.
            await this.BeginDialogSessionAsync().ConfigureAwait(false);

            try
            {
                await function.Invoke().ConfigureAwait(false);
            }
            finally
            {
                // Released in finally for the same reason as in DisplayDialogAsync: a throwing
                // function must not leave the slot taken.
                this.SignalTaskCompletionSourceComplete();
            }
        }

        /// <summary>
        /// Waits until no other dialog session is active and begins a new one.
        /// </summary>
        /// <returns>A task that completes when the dialog session has begun.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task BeginDialogSessionAsync()
        {
            // Loops because waking up does not guarantee the slot; another waiter may claim it
            // first, and then this caller must wait again.
            while (true)
            {
                // On iOS and Mac Catalyst an active session is polled every 200 ms instead of
                // awaited; for example, a session that stays open for 500 ms is seen as busy on
                // about three polls before the lock is tried.
                if (this.IsiOSorMacCatalyst && this.IsDisplayingAlertOrPopup)
                {
                    await Task.Delay(200).ConfigureAwait(false);
                    continue;
                }

                Task activeTask;

                // The null check and the assignment happen under one lock, so exactly one of
                // several competing callers starts the next session.
                lock (this.newTaskCompletionSourceSyncLock)
                {
                    if (this.activeDialogTaskCompletionSource is null)
                    {
                        // RunContinuationsAsynchronously keeps SetResult from running the waiters'
                        // continuations inline on the thread that ends the session.
                        this.activeDialogTaskCompletionSource = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                        return;
                    }

                    // The task is captured under the lock but awaited after it, because the lock
                    // cannot be held across an await.
                    activeTask = this.activeDialogTaskCompletionSource.Task;
                }

                // When the active session ends, control returns to the top of the loop and tries
                // to claim the slot again.
                await activeTask.ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Signals a completion to all listeners.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SignalTaskCompletionSourceComplete()
        {
            TaskCompletionSource? tcs;

            // The slot is taken and cleared under the lock, so a waiter that wakes and retries
            // finds it empty.
            lock (this.newTaskCompletionSourceSyncLock)
            {
                tcs = this.activeDialogTaskCompletionSource;
                this.activeDialogTaskCompletionSource = null;
            }

            // Completed outside the lock. The IsCompleted check skips SetResult on a source that
            // is already completed, which would throw.
            if (tcs != null && !tcs.Task.IsCompleted)
            {
                tcs.SetResult();
            }
        }
    }

    /// <summary>
    /// Displays a dialog on the main thread once no other dialog is being presented.
    /// </summary>
    /// <typeparam name="T">The type of the dialog result.</typeparam>
    /// <param name="function">The function to display the dialog.</param>
    /// <returns>The result of the dialog.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private async Task<T?> DisplayDialogAsync<T>(Func<Task<T?>> function)
    {
        // Claims a tracker session first, then runs the dialog function on the main thread, so the
        // waiting is done off the UI thread and only the display runs on it.
        return await this.dialogTracker.DisplayDialogAsync(() => Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(function));
    }

    /// <summary>
    /// Executes a function on the main thread once no other dialog is being presented.
    /// </summary>
    /// <param name="function">The function to execute.</param>
    /// <returns>A task to monitor progress.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Task ExecuteFunctionAsync(Func<Task> function)
    {
        // The Task-only counterpart of DisplayDialogAsync, for dialogs whose result is not used.
        return this.dialogTracker.ExecuteFunctionAsync(() => Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(function));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<ContactSupportInformation> DisplayContactSupportDialogAsync()
    {
        var route = AppShellBasePage.Route.ContactUsDialog.AsRoute();
        // Returns the ContactSupportInformation that the contact-us modal hands back through
        // navigation.
        return this.DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<ContactSupportInformation>(route));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task DisplayInvalidRegistrationDialogAsync()
    {
        // Shown inside a tracker session; the modal's result, if any, is discarded.
        return this.ExecuteFunctionAsync(() => this.navigationService.MauiShellNavigateToModalAsync(AppShellBasePage.Route.InvalidRegistrationDialog.AsRoute()));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task DisplayNotAuthorizedDialogAsync()
    {
        return this.ExecuteFunctionAsync(() => this.navigationService.MauiShellNavigateToModalAsync(AppShellBasePage.Route.NotAuthorizedDialog.AsRoute()));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<IDiscoveredBleDevice> DisplayBluetoothLEAsync()
    {
        // Does not use the tracker, so the scan modal can open while another dialog session is
        // active.
        var route = AppShellBasePage.Route.ScanForDevicesModal.AsRoute();
        // The isClassicBluetoothScan flag is passed to the scan modal as false.
        var options = new Dictionary<string, object>
        {
            { "isClassicBluetoothScan", false }
        };

        // When the modal returns null, DiscoveredBleDevice.Default is returned instead, so callers
        // always get a device object.
        return await this.navigationService.MauiShellNavigateToModalAsync<DiscoveredBleDevice>(route, options).ConfigureAwait(false) ?? DiscoveredBleDevice.Default;
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task DisplayLegalScreensAsync()
    {
        // Navigates directly, without a tracker session and without switching to the main thread
        // here.
        await this.navigationService.MauiShellNavigateToModalAsync(AppShellBasePage.Route.LegalPageModal.AsRoute());
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<string?> ShowAccountModalAsync() => this.DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<string>(AppShellBasePage.Route.AccountPage.AsRoute()));

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task DisplayAlertAsync(string title, string message)
    {
        // A fresh AlertViewModel is resolved so its title and message can be turned into query
        // parameters.
        var vm = this.serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Dialogs.AlertViewModel>();
        vm.Title = title;
        vm.Message = message;
        // Unlike most dialogs here, the data travels in the route's query string rather than in a
        // parameter dictionary.
        var route = AppShellBasePage.Route.AlertModal.AsRoute() + "?" + vm.ToCommunityToolkitQueryParameterString();

        await this.ExecuteFunctionAsync(() => this.navigationService.MauiShellNavigateToModalAsync(route));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<bool> DisplayConfirmationAsync(string title, string message)
    {
        // Stays false if the dialog throws, so a failed or abruptly cancelled confirmation counts
        // as declined.
        var returnResult = false;

        try
        {
            var route = AppShellBasePage.Route.ConfirmDialog.AsRoute();
            var options = new Dictionary<string, object>
            {
                { "title", title },
                { "message", message }
            };

            // Only the true or false value the confirm modal returns reaches the caller.
            returnResult = await this.DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<bool>(route, options));
        }
        catch 
        {
            // The user can tap to cancel the dialog very quickly.
        }

        return returnResult;
    }

    /// <inheritdoc />
    public async Task<bool> DisplayAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText, AlertPriority priority)
    {
        // Normal priority opens the confirm dialog and any other priority opens the alert modal;
        // both receive the same four options and must return a bool.
        var routeToUse = priority == AlertPriority.Normal ? AppShellBasePage.Route.ConfirmDialog : AppShellBasePage.Route.AlertModal;
        var route = routeToUse.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "title", title },
            { "message", message },
            { "positiveButtonText", positiveButtonText },
            { "negativeButtonText", negativeButtonText }
        };

        return await this.DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<bool>(route, options));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<bool> DisplayAlertAsync(string title, string message, string positiveButtonText, string negativeButtonText, string neutralButtonText)
    {
        // Adds a neutral button, but the result is still a bool, so the caller cannot tell a
        // neutral choice from the false result here.
        var route = AppShellBasePage.Route.ConfirmDialog.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "title", title },
            { "message", message },
            { "positiveButtonText", positiveButtonText },
            { "negativeButtonText", negativeButtonText },
            { "neutralButtonText", neutralButtonText }
        };

        return this.DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<bool>(route, options));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<ActionSheetResult> DisplayActionSheetAsync(string title, string? cancel, string? destruction, params string[] buttons)
    {
        // Null cancel and destruction texts become empty strings, so no null values go into the
        // options dictionary.
        var route = AppShellBasePage.Route.ActionSheet.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "title", title },
            { "cancel", cancel ?? "" },
            { "destruction", destruction ?? "" },
            { "buttons", buttons }
        };

        return this.DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<ActionSheetResult>(route, options));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<string?> DisplayPromptAsync(string title, string? message, string? initialValue)
    {
        // Null message and initial value become empty strings before they are handed to the prompt
        // page.
        var route = AppShellBasePage.Route.PromptForTextDialogBox.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "title", title },
            { "message", message ?? "" },
            { "initialValue", initialValue ?? "" }
        };

        return this.DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<string>(route, options));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task DisplayProcessAsync(ConnectionProgressHandler handler)
    {
        // Only the first handler takes effect; while one is pending, calls with any other handler
        // return at once and show nothing.
        if (this.connectionProgressDialog == null)
        {
            // Set before the session is queued, so calls arriving while this one waits for its
            // turn already see a pending dialog.
            this.connectionProgressDialog = handler;

            await this.ExecuteFunctionAsync(async () =>
            {
                // By the time the session begins, DismissConnectionProgressDialogAsync may have
                // cleared the field or a newer handler may have replaced it. In that case the
                // stale dialog is skipped: if A is waiting, dismissed, and B is then requested, A
                // returns here and B shows in its own session.
                if (this.connectionProgressDialog != handler)
                {
                    return;
                }

                var route = AppShellBasePage.Route.HandshakingProgress.AsRoute();
                var options = new Dictionary<string, object>
                {
                    { "progressHandler", handler }
                };

                // Whatever the progress modal's navigation returns is wrapped in a
                // TaskCompletedMessage and sent through the messenger.
                this.messenger.Send(new TaskCompletedMessage(await this.navigationService.MauiShellNavigateToModalAsync(route, options)));
            });
        }
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task DismissConnectionProgressDialogAsync()
    {
        // Navigates back only when a modal is open and the current page is the connection-progress
        // page, so an unrelated modal is not popped.
        if (this.navigationService.HasModalPagesCurrentlyInStack && RouteTable.CurrentPage() is OBDFusion.Pages.Common.ConnectionProgressPage)
        {
            // Runs the back navigation on the main thread, without a tracker session.
            await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(() => this.navigationService.NavigateBackAsync()).ConfigureAwait(false);
        }

        // Cleared in every case, so the next DisplayProcessAsync call can show the dialog again.
        this.connectionProgressDialog = null;
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task DisplayProgressAsync(ProgressViewModel viewModel)
    {
        var route = AppShellBasePage.Route.ProgressDialog.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "viewModel", viewModel }
        };

        // Holds a tracker session for as long as the navigation task to the progress dialog runs.
        await this.ExecuteFunctionAsync(async () =>
        {
            await this.navigationService.MauiShellNavigateToModalAsync(route, options);
        });
    }

    #region Progress Dialog controls
    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<IProgressView> DisplayProgressDialogAsync(string statusMessage)
    {
        // A new ProgressViewModel is resolved for each call and returned to the caller as the view
        // it controls.
        var viewModel = this.serviceProvider.GetRequiredService<ProgressViewModel>();

        // Starts indeterminate, with the given status text.
        viewModel.SetIndeterminateProgressState(statusMessage, null);

        // Not awaited, so the caller gets the view model at once and can update or close it while
        // the dialog waits for its turn; errors in the discarded task are not observed here.
        _ = this.DisplayProgressAsync(viewModel);

        return viewModel;
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<IProgressBarView?> DisplayProgressBarAsync(string title, string? statusMessage, CancellationTokenSource cancellationTokenSource)
    {
        // A fresh ProgressBarViewModel is handed both to the dialog and to the caller, who can use
        // it to report progress.
        var viewModel = this.serviceProvider.GetRequiredService<ProgressBarViewModel>();
        var route = AppShellBasePage.Route.ProgressBarDialog.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "viewModel", viewModel }
        };

        // The caller's token source is attached, so the dialog and the caller share one
        // cancellation.
        viewModel.CancellationTokenSource = cancellationTokenSource;
        // A null status message falls back to "Working...", and progress starts at 0.
        viewModel.StatusMessage = statusMessage ?? "Working...";
        viewModel.PercentComplete = 0.0;

        // The page title is updated and awaited before the dialog is queued.
        await this.navigationService.UpdatePageTitle(title);
        // Fire-and-forget like DisplayProgressDialogAsync, so this method returns before the bar
        // may be visible.
        _ = this.ExecuteFunctionAsync(async () =>
        {
            await this.navigationService.MauiShellNavigateToModalAsync(route, options).ConfigureAwait(false);
        });

        return viewModel;
    }
    #endregion

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<IFileResult?> PickFileAsync(PickerFileType fileType, string title)
    {
        // Storage permission is checked and requested first; any result other than Granted returns
        // null without opening the picker.
        PermissionResult result = await OCTech.Maui.Services.Permissions.Instance.CheckAndRequestStoragePermissions();

        if (result != PermissionResult.Granted)
        {
            return null;
        }

        // Maps the app's file type to per-platform type identifiers. Log and OBDF define only
        // WinUI patterns, Jpeg and Pdf use MAUI's built-in sets, and any other value falls back to
        // PDF.
        FilePickerFileType fileTypes = fileType switch
        {
            PickerFileType.Csv => new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.iOS, new[] { "public.comma-separated-values-text" } },
                { DevicePlatform.MacCatalyst, new[] { "public.comma-separated-values-text" } },
                { DevicePlatform.Android, new[] { "text/comma-separated-values", "text/csv" } },
                { DevicePlatform.WinUI, new[] { "*.csv" } }
            }),
            PickerFileType.Text => new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.iOS, new[] { "public.plain-text" } },
                { DevicePlatform.MacCatalyst, new[] { "public.plain-text" } },
                { DevicePlatform.Android, new[] { "text/plain" } },
                { DevicePlatform.WinUI, new[] { "*.txt" } }
            }),
            PickerFileType.Jpeg => FilePickerFileType.Jpeg,
            PickerFileType.Pdf => FilePickerFileType.Pdf,
            PickerFileType.Xml => new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.iOS, new[] { "public.xml" } },
                { DevicePlatform.MacCatalyst, new[] { "public.xml" } },
                { DevicePlatform.Android, new[] { "text/xml", "application/xml" } },
                { DevicePlatform.WinUI, new[] { "*.xml" } }
            }),
            PickerFileType.Log => new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.WinUI, new[] { "*.Log" } }
            }),
            PickerFileType.OBDF => new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>>
            {
                { DevicePlatform.WinUI, new[] { "*.Obdf", "*.csv" } }
            }),
            _ => FilePickerFileType.Pdf
        };

        // The picker returns null when nothing is chosen, and that null is passed on to the
        // caller.
        var fileResult = await FilePicker.PickAsync(new PickOptions
        {
            PickerTitle = title,
            FileTypes = fileTypes
        });

        if (fileResult != null)
        {
            // Wraps the platform result so callers see only IFileResult.
            return new MauiFileResult(fileResult);
        }

        return null;
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<EnhancedNetworkSelectionResult?> DisplayNetworkSelectionAsync(NetworkType networkType)
    {
        // The selector view model is resolved and initialized for the network type before the
        // session is requested, outside the tracker.
        var viewModel = this.serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Enhanced.EnhancedNetworkSelectorViewModel>();
        await viewModel.InitializeAsync(networkType).ConfigureAwait(false);

        var route = AppShellBasePage.Route.EnhancedNetworkSelector.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "viewModel", viewModel }
        };

        // Returns the selection the modal hands back, or null.
        return await DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<EnhancedNetworkSelectionResult>(route, options));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<Color?> DisplayColorPickerAsync(Color initialColor, IErrorService errorService)
    {
        var viewModel = this.serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Color.ColorPickerViewModel>();
        // The picker's view model is prepared with the starting colour before the dialog opens.
        await viewModel.InitializeAsyncForDialog(initialColor).ConfigureAwait(false);
        var route = AppShellBasePage.Route.ColorPickerModal.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "viewModel", viewModel },
            { "errorService", errorService }
        };

        // Both the view model and the error service are passed to the colour picker page as
        // parameters.
        var result = await DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<Color?>(route, options));

        // The view model is cleaned up after the dialog's session ends, whatever colour or null it
        // returned.
        await viewModel.CleanupForDialogAsync();

        return result;
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<bool> DisplayTripFilterAsync(TripFilter tripFilter)
    {
        var viewModel = this.serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Trips.TripFilterViewModel>();
        // The filter view model is loaded from the given TripFilter before the modal opens.
        await viewModel.InitializeAsync(tripFilter).ConfigureAwait(false);
        var route = AppShellBasePage.Route.TripFilterModal.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "viewModel", viewModel }
        };

        // Returns the bool the filter modal hands back.
        return await DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<bool>(route, options));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<TripTag?> DisplayTripTagPickerAsync(TripTag? selectedTag)
    {
        // The selected tag's id goes into the query string; a null tag leaves selectedTagId empty.
        // This route comes from AppShell.Route rather than AppShellBasePage.Route.
        return await DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<TripTag?>($"{AppShell.Route.TripTagModal.AsRoute()}?selectedTagId={selectedTag?.Id}"));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task DisplayTripEventSelectionAsync(TripEventType[] allEventTypes, HashSet<TripEventType> eventTypesFilter)
    {
        var viewModel = this.serviceProvider.GetRequiredService<OCTech.Mvvm.ViewModels.Trips.TripEventSelectionViewModel>();

        // The view model first receives every event type, then the current filter.
        await viewModel.InitializeAsync(allEventTypes);

        // The filter set is spread into a new collection before it is passed to the view model.
        await viewModel.UpdateEventFilters([.. eventTypesFilter]);

        var route = AppShellBasePage.Route.TripEventSelector.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "viewModel", viewModel }
        };

        // Holds a tracker session while the selector modal's navigation task runs; no result is
        // read from it.
        await this.ExecuteFunctionAsync(() => this.navigationService.MauiShellNavigateToModalAsync(route, options));

        // Cleanup runs once the session has ended.
        await viewModel.CleanupAsync();
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<SingleOptionItem?> DisplayListAsync(string title, Func<Task<List<(Uri url, string title)>>> filterItems)
    {
        var model = this.serviceProvider.GetRequiredService<SingleOptionSelectorViewModel>();
        // The list is built through the caller's filterItems function, which is awaited before the
        // modal opens.
        await model.UpdateList(filterItems, title);

        var route = AppShellBasePage.Route.SingleOptionSelectorModal.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "viewModel", model }
        };

        // Returns the chosen item, or null.
        return await DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<SingleOptionItem?>(route, options));
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<MultipleOptionItem[]> DisplayMultipleOptionSelector<T>(IEnumerable<T> items, Func<T, bool> isItemSelected, string title) where T : MultipleOptionItem
    {
        var model = this.serviceProvider.GetRequiredService<MultipleOptionSelectorViewModel>();
        // Each item's IsSelected flag is set from the caller's predicate before the list is
        // loaded, so the dialog opens with those items already checked.
        foreach (var item in items) item.IsSelected = isItemSelected(item);
        await model.UpdateList(items, title);

        var route = AppShellBasePage.Route.MultipleOptionSelectorModal.AsRoute();
        var options = new Dictionary<string, object>
        {
            { "viewModel", model }
        };

        var result = await DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<MultipleOptionItem[]>(route, options));

        // A null result becomes an empty array, so callers never receive null.
        return result ?? [];
    }

    /// <inheritdoc />
    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task<ILoggableItemSelectionResult?> DisplayPidSelectorAsync(bool isSingleSelection, LoggableItemSelectionOptions options, Func<LoggableItem, bool> isItemSelected)
    {
        // The selector is built directly rather than resolved from the service provider, with the
        // selection mode, options and predicate supplied by the caller.
        var model = new LoggableItemSelector(isSingleSelection, options, isItemSelected, this.navigationService, this.messenger);

        // The footer is hidden only when the device platform is iOS.
        model.ShowFooter = OCTech.Maui.Core.DeviceInfo.Current.DevicePlatform != Microsoft.Maui.Devices.DevicePlatform.iOS;

        // The session covers only the navigation: resolving the awaiter, a 300 ms pause and the
        // non-modal navigation. It is released once that navigation task completes, not when the
        // selector closes.
        var pageAppearingAwaiter = await DisplayDialogAsync(async () =>
        {
            var pageAppearingAwaiter = this.serviceProvider.GetRequiredService<IPageAppearingAwaiter>();

            // The route carries the streaming values page as its returnRoute query value.
            var route = AppShell.Route.PidSelectorPage.AsRoute() + $"?returnRoute={AppShell.Route.StreamingPidValuesPage.AsRoute()}";
            var pageParams = new Dictionary<string, object>
            {
                { "viewModel", model },
                { "pageAppearingAwaiter", pageAppearingAwaiter }
            };

            await Task.Delay(TimeSpan.FromMilliseconds(300));

            // Uses plain parameter navigation instead of modal navigation, so no selection result
            // comes back from this call.
            await this.navigationService.MauiShellNavigateWithParametersAsync(route, pageParams).ConfigureAwait(false);

            return pageAppearingAwaiter;
        }).ConfigureAwait(false);

        // Waits outside the session for the appearing event tracked for the PID selector route;
        // the null-forgiving operator relies on the lambda always returning the awaiter.
        await pageAppearingAwaiter!.AwaitPageAppearingAsync(AppShell.Route.PidSelectorPage.AsRoute());

        // Returns the model's SelectionResult as it stands when the wait above completes.
        return model.SelectionResult;
    }

    /// <inheritdoc />
    public Task ShowMessageDialogAsync(string title, string message) =>
        DialogQueue.Instance.EnqueueActionAsync(() => MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // Goes through DialogQueue.Instance rather than the tracker and uses the current
            // page's built-in alert with a single OK button; the null-forgiving operator assumes a
            // current page exists.
            await RouteTable.CurrentPage()!.DisplayAlertAsync(title, message, "OK");
            // The queued action reports true once the alert has closed.
            return true;
        }));

    /// <inheritdoc />
    public Task ShowCloseableAlertAsync(string title, string message, string closeButtonText, string? cancelButtonText, bool closeOnTap) =>
        DialogQueue.Instance.EnqueueActionAsync(() => MainThread.InvokeOnMainThreadAsync(() =>
            RouteTable.CurrentPage()!.DisplayAlertAsync(title, message, cancelButtonText == null ? null : closeButtonText, cancelButtonText ?? closeButtonText)));

    /// <inheritdoc />
    public async Task<ICloseableMessageDialog> ShowSpinning(string title, string message) =>
        new SpinnerDialog((ProgressViewModel)await this.DisplayProgressDialogAsync($"{title}: {message}").ConfigureAwait(false));

    /// <inheritdoc />
    public Task<string?> PromptAsync(string popupTitle, string? message = null, string? value = null) => this.DisplayPromptAsync(popupTitle, message, value);

    /// <inheritdoc />
    public Task<bool> ConfirmAsync(string message, string accept, string cancel) => this.DisplayAlertAsync(string.Empty, message, accept, cancel, AlertPriority.Normal);

    /// <inheritdoc />
    public async Task<SingleOptionItem?> DisplaySingleSelectionDialogAsync(BasicServices host, string title, SingleOptionItem[]? items, SingleOptionSelectorDialogOptions? options = null)
    {
        // A fresh selector view model is used for each call.
        var model = this.serviceProvider.GetRequiredService<SingleOptionSelectorViewModel>();
        // Null items become an empty array; unlike DisplayListAsync, the result of UpdateList is
        // not awaited here.
        model.UpdateList(items ?? [], title);
        var parameters = new Dictionary<string, object> { { "viewModel", model } };
        // Returns the chosen item, or null.
        return await DisplayDialogAsync(() => this.navigationService.MauiShellNavigateToModalAsync<SingleOptionItem?>(AppShellBasePage.Route.SingleOptionSelectorModal.AsRoute(), parameters));
    }

    /// <inheritdoc />
    public Task<bool> DisplayConfirmation(string category, string key, string title, string message, CancellationToken cancellationToken) =>
        this.DisplayConfirmationAsync(title, message).WaitAsync(cancellationToken);

    /// <inheritdoc />
    public Task ShowFlyoutFrameAsync((string Title, string Subtitle) header, (string Title, string Message) body, string buttonText) =>
        DialogQueue.Instance.EnqueueActionAsync(() => MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // The header parts are joined with " - " and the body title and message are placed on
            // separate lines; for example, header ("Trip", "Saved") gives the title "Trip -
            // Saved".
            await RouteTable.CurrentPage()!.DisplayAlertAsync($"{header.Title} - {header.Subtitle}", $"{body.Title}\n{body.Message}", buttonText);
            return true;
        }));

    /// <summary>
    /// A spinner dialog that its caller closes.
    /// </summary>
    private sealed class SpinnerDialog(ProgressViewModel viewModel) : ICloseableMessageDialog
    {
        public event EventHandler? CloseRequested;

        /// <summary>
        /// The explicit ICloseableAsync event forwards every subscription to the view model's
        /// CloseRequested, so those handlers run when the view model raises it.
        /// </summary>
        event AsyncEventHandler? ICloseableAsync.CloseRequested
        {
            add => viewModel.CloseRequested += value;
            remove => viewModel.CloseRequested -= value;
        }

        /// <summary>
        /// A new message replaces the status text and keeps the dialog indeterminate.
        /// </summary>
        public void SetMessage(string message) => viewModel.SetIndeterminateProgressState(message, null);

        /// <summary>
        /// Starts CloseAsync without awaiting it, so the synchronous Close returns before the
        /// dialog has closed.
        /// </summary>
        public void Close() => _ = this.CloseAsync();

        public Task CloseAsync() => viewModel.CloseAsync();
    }
}
