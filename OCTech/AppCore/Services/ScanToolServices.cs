/*
 * Connects the scan tool on request and gates car-screen actions. UserInitiatedActionHandler shows
 * connection progress, reports failures only for manual connections, and forwards allowed actions
 * as messenger messages. Actions pass only while the handler is subscribed and the connection and
 * license needs of the action are met.
 */
using CommunityToolkit.Mvvm.Messaging;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Connection;
using OCTech.OBD2;
using OCTech.OBD2.Exceptions;
using OCTech.OBD2.TroubleCodes;
using OCTech.Utilities.Actions;

namespace OCTech.AppCore.Services;

public interface IScanToolHelperService
{
    ScanTool Adapter { get; }

    Task<TroubleCodeGroup> TryReadTroubleCodesAsync(ReadCodeOptions options);
}

public interface IUserInitiatedActionHandler
{
    License CurrentLicense { get; }

    bool IsInRealEnvironment { get; }

    void StartEventsSubscription();

    void StopEventsSubscription();

    Task RequestInitializeScanToolAsync(bool isAutomaticConnection);

    Task<bool> TryPerformUserInitiatedActionAsync(CarScreenAction action);
}

public sealed class ScanToolHelperService(ScanTool scanTool) : IScanToolHelperService
{
    public ScanTool Adapter => scanTool;

    /// <summary>
    /// Passes straight through to the scan tool, with no extra error handling.
    /// </summary>
    public Task<TroubleCodeGroup> TryReadTroubleCodesAsync(ReadCodeOptions options) => scanTool.ReadTroubleCodesAsync(options);
}

public sealed class UserInitiatedActionHandler(ScanTool scanTool, ILicenseService licenseService, IMessenger messenger, IErrorService errorService,
    IDialogService? dialogService = null) : IUserInitiatedActionHandler
{
    /// <summary>
    /// Gate flag read by TryPerformUserInitiatedActionAsync; changed only by the Start and Stop
    /// subscription methods.
    /// </summary>
    bool isSubscribed;
    /// <summary>
    /// Blocks overlapping connection attempts while one is in progress.
    /// </summary>
    bool requesting;

    public License CurrentLicense => licenseService.CurrentLicense;

    public bool IsInRealEnvironment => BasicScanTool.IsRealConnection(scanTool.Status.ConnectionStatus);

    public void StartEventsSubscription() => isSubscribed = true;

    public void StopEventsSubscription() => isSubscribed = false;

    public async Task RequestInitializeScanToolAsync(bool isAutomaticConnection)
    {
        // Returns at once if the tool is already connected or a request is already under way, so
        // repeated taps start at most one connection.
        if (scanTool.IsConnected || requesting)
        {
            return;
        }

        requesting = true;
        var progress = new ConnectionProgressHandler();
        // Local function forwards scan-tool progress messages to the progress handler. Because it
        // is a named function, the same delegate can be removed in finally.
        void Report(object? sender, ConnectionProgressEventArgs e) => progress.Report(e.Message);
        scanTool.ConnectionProgressChanged += Report;
        // The progress dialog is started without awaiting, so the connection runs while the dialog
        // shows. When there is no dialog service, it is skipped.
        _ = dialogService?.DisplayProcessAsync(progress);
        try
        {
            await scanTool.ConnectAsync();
        }
        catch (ObdConnectionException e) when (!isAutomaticConnection)
        {
            errorService.ShowError("Connection Failed", e.Message);
            messenger.Send(new AlertMessage("Connection Failed", e.Message), nameof(AlertMessage));
        }
        catch (ObdConnectionException)
        {
        }
        finally
        {
            // Runs on success, on a handled failure and on a propagating exception alike, so the
            // guard flag, the event subscription and the dialog are always cleaned up.
            requesting = false;
            scanTool.ConnectionProgressChanged -= Report;
            if (dialogService != null)
            {
                await dialogService.DismissConnectionProgressDialogAsync();
            }
        }
    }

    public Task<bool> TryPerformUserInitiatedActionAsync(CarScreenAction action)
    {
        // Rejects the action when not subscribed, when it needs a real connection and there is
        // none, or when it needs file access that the license lacks. For example, a file-system
        // action while AccessFiles is false returns false without sending anything.
        if (!isSubscribed || (action.RequiredRealConnection && !IsInRealEnvironment) || (action.RequiredFileSystemContext && !CurrentLicense.AccessFiles))
        {
            return Task.FromResult(false);
        }

        // Acceptance only means the message was sent; the result of the action itself is not
        // awaited.
        messenger.Send(new UserInitiatedActionMessage(action));
        return Task.FromResult(true);
    }
}
