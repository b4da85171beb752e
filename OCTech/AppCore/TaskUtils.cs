using System.Diagnostics;
using Microsoft.Maui.ApplicationModel;

namespace OCTech.AppCore;

/// <summary>
/// Runs work queued by the pages on the main thread, one item after another, and keeps failures from ending the app.
/// </summary>
public static class TaskUtils
{
    /// <summary>Queues an action on the main thread.</summary>
    public static void AddItem(Action action) => MainThread.BeginInvokeOnMainThread(() => SafeRun(action));

    /// <summary>Queues work on the main thread.</summary>
    public static void AddItem(Func<Task> work) => MainThread.BeginInvokeOnMainThread(() => ProcessStatics(work));

    /// <summary>Runs an action; a failure is written to the trace.</summary>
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

    /// <summary>Runs work without waiting for it; a failure is written to the trace.</summary>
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
