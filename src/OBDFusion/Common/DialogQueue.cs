using OCTech.AppCore;
using OCTech.AppCore.Interfaces;
using OCTech.Resources.Resources;

namespace OBDFusion.Common;

/// <summary>
/// Lets only one dialog action run at a time. A caller claims the slot by creating
/// activeDialogTaskCompletionSource under the lock, and other callers wait on that task until the
/// slot is released.
/// </summary>
internal sealed class DialogQueue
{
    private static readonly DialogQueue instance = new();
    private readonly Lock newTaskCompletionSourceSyncLock = new();

    private DialogQueue()
    { }

    internal static DialogQueue Instance => instance;

    private TaskCompletionSource? activeDialogTaskCompletionSource;

    /// <summary>
    /// This is read without taking the lock, so it is only a snapshot and may already be stale when
    /// the caller acts on it.
    /// </summary>
    internal bool IsDisplayingAlertOrPopup => this.activeDialogTaskCompletionSource != null;

    private async Task<T> EnqueueActionInternalAsync<T>(Func<Task<T>> function)
    {
        try
        {
            return await function();
        }
        finally
        {
            // Runs in finally so the slot is freed even when the dialog throws. Otherwise every
            // later caller would wait forever.
            SignalTaskCompletionSourceComplete();
        }
    }

    internal async Task<T> EnqueueActionAsync<T>(Func<Task<T>> displayDialog)
    {
        try
        {
            // Loop instead of waiting once: when a release wakes several waiters, only the first
            // to re-enter the lock claims the slot, and the rest wait again.
            while (true)
            {
                Task tcsTask;
                lock (newTaskCompletionSourceSyncLock)
                {
                    if (activeDialogTaskCompletionSource is null)
                    {
                        // RunContinuationsAsynchronously stops waiters from resuming inline inside
                        // TrySetResult, which is called while the lock is held.
                        activeDialogTaskCompletionSource = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                        break;
                    }

                    tcsTask = activeDialogTaskCompletionSource.Task;
                }

                await tcsTask.ConfigureAwait(false);
            }

            return await EnqueueActionInternalAsync(displayDialog).ConfigureAwait(false);
        }


        catch (OperationCanceledException)
        {
        }
        catch (InvalidOperationException)
        {
        }
        catch (Exception ex)
        {
            globals.LogError(ex);
            try
            {
                IToastNotificationService? toastNotificationService = AppServices.ToastNotificationService;
                toastNotificationService?.Show($"{Strings.Error_Exception_Title} {Strings.Error_Exception_Message} {ex.Message}", TimeSpan.FromSeconds(10));
            }
            catch (Exception ex2)
            {
                globals.LogError(ex2);
            }
        }

        // Reached only after a caught exception, so the caller gets default(T), such as null or
        // false, for cancellation and failures alike.
        return default!;
    }

    private void SignalTaskCompletionSourceComplete()
    {
        lock (newTaskCompletionSourceSyncLock)
        {
            // Null out activeDialogTaskCompletionSource and
            // signal the completion that all its child dialogs are dismissed
            activeDialogTaskCompletionSource?.TrySetResult();
            activeDialogTaskCompletionSource = null;
        }
    }
    internal async Task WaitForAllCurrentDialogs()
    {
        try
        {
            // Before trying to dismiss the dialog, first check that there isn't a child dialog
            // that is first being presented. For example, if you open a dialog and click "Yes",
            // there is a chance the prompt dialog will attempt to dismiss itself, though before it can do so,
            // this child prompt could be presented.
            // So, we want to wait for any child dialog that *may* be presented before we attempt to dismiss all.
            Task tcsTask;
            lock (newTaskCompletionSourceSyncLock)
            {
                // Completes at once when no dialog is active. It waits only for the dialog active
                // right now, not for ones queued behind it.
                tcsTask = activeDialogTaskCompletionSource?.Task ?? Task.CompletedTask;
            }
            await tcsTask.ConfigureAwait(true);
        }
        catch (InvalidOperationException)
        { }
        catch (Exception ex)
        {
            globals.LogError(ex);
            try
            {
                IToastNotificationService? toastNotificationService = AppServices.ToastNotificationService;
                toastNotificationService?.Show($"{Strings.Error_Exception_Title} {Strings.Error_Exception_Message} {ex.Message}", TimeSpan.FromSeconds(10));
            }
            catch (Exception ex2)
            {
                globals.LogError(ex2);
            }

        }
    }

}
