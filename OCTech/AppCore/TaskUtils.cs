/*
 * Queues work onto the main thread and logs any exception to Trace instead of letting it escape.
 */
using System.Diagnostics;
using Microsoft.Maui.ApplicationModel;

namespace OCTech.AppCore;

public static class TaskUtils
{
    public static void AddItem(Action action) => MainThread.BeginInvokeOnMainThread(() => SafeRun(action));

    /// <summary>
    /// Async overload: the async void helper below runs the work so it can be queued as a
    /// fire-and-forget action.
    /// </summary>
    public static void AddItem(Func<Task> work) => MainThread.BeginInvokeOnMainThread(() => ProcessStatics(work));

    public static void SafeRun(Action action)
    {
        try
        {
            action();
        }
        catch (Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }

    /// <summary>
    /// async void, so callers cannot await it. Exceptions from awaited work are caught here and
    /// traced, which keeps them from reaching the main thread unhandled.
    /// </summary>
    public static async void ProcessStatics(Func<Task> work)
    {
        try
        {
            await work();
        }
        catch (Exception ex)
        {
            Trace.TraceError(ex.ToString());
        }
    }
}
