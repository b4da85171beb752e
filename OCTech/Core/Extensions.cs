/*
 * Main-thread helpers, a fatal-exception test, and UIKit alert helpers that report the tapped
 * button through a callback.
 */
using Microsoft.Maui.ApplicationModel;
using OCTech.AppCore.Primitives;
using UIKit;

namespace OCTech.Core;

public static class Extensions
{
    /// <summary>
    /// On the main thread, runs directly. Otherwise it blocks the calling thread until the main
    /// thread returns the result.
    /// </summary>
    public static T DetectMainThread<T>(Func<T> func) => MainThread.IsMainThread ? func() : MainThread.InvokeOnMainThreadAsync(func).GetAwaiter().GetResult();

    /// <summary>
    /// Wraps the action so it returns a dummy value and can reuse the generic blocking version.
    /// </summary>
    public static void DetectMainThread(Action action) => DetectMainThread(() => { action(); return true; });

    /// <summary>
    /// Unlike the methods above, always dispatches and returns a task instead of blocking.
    /// </summary>
    public static Task DetectMainThreadAsync(Action action) => MainThread.InvokeOnMainThreadAsync(action);

    /// <summary>
    /// True only for out-of-memory, stack-overflow and access-violation exceptions.
    /// </summary>
    public static bool IsFatal(Exception exception) => exception is OutOfMemoryException or StackOverflowException or AccessViolationException;
}

public static class UIViewControllerExtensions
{
    /// <summary>
    /// Defaults the button labels to "Yes" and "No".
    /// </summary>
    public static Task ShowAlertInfoAsync(this UIViewController viewController, string? title, string message, Action<ConfirmResult> result) =>
        viewController.ShowAlertInfoAsync(title, message, "Yes", "No", result);

    /// <summary>
    /// The returned task completes once the alert is presented, not when a button is tapped; the
    /// choice arrives later through the result callback, as Yes for the positive button and No for
    /// the cancel-style button.
    /// </summary>
    public static Task ShowAlertInfoAsync(this UIViewController viewController, string? title, string message, string positiveButtonText, string negativeButtonText, Action<ConfirmResult> result)
    {
        UIAlertController alert = UIAlertController.Create(title, message, UIAlertControllerStyle.Alert);
        alert.AddAction(UIAlertAction.Create(positiveButtonText, UIAlertActionStyle.Default, _ => result(ConfirmResult.Yes)));
        alert.AddAction(UIAlertAction.Create(negativeButtonText, UIAlertActionStyle.Cancel, _ => result(ConfirmResult.No)));
        return viewController.PresentViewControllerAsync(alert, true);
    }
}
