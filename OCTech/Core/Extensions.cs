using Microsoft.Maui.ApplicationModel;
using OCTech.AppCore.Primitives;
using UIKit;

namespace OCTech.Core;

/// <summary>
/// Runs work on the main thread and sorts exceptions.
/// </summary>
public static class Extensions
{
    /// <summary>Runs <paramref name="func"/> on the main thread, waiting for it when called from another thread.</summary>
    public static T DetectMainThread<T>(Func<T> func) => MainThread.IsMainThread ? func() : MainThread.InvokeOnMainThreadAsync(func).GetAwaiter().GetResult();

    /// <summary>Runs <paramref name="action"/> on the main thread, waiting for it when called from another thread.</summary>
    public static void DetectMainThread(Action action) => DetectMainThread(() => { action(); return true; });

    /// <summary>Runs <paramref name="action"/> on the main thread.</summary>
    public static Task DetectMainThreadAsync(Action action) => MainThread.InvokeOnMainThreadAsync(action);

    /// <summary>Gets a value indicating whether the app cannot go on after <paramref name="exception"/>.</summary>
    public static bool IsFatal(Exception exception) => exception is OutOfMemoryException or StackOverflowException or AccessViolationException;
}

/// <summary>
/// Native alerts over a view controller.
/// </summary>
public static class UIViewControllerExtensions
{
    /// <summary>Presents a yes/no alert; <paramref name="result"/> gets the answer.</summary>
    public static Task ShowAlertInfoAsync(this UIViewController viewController, string? title, string message, Action<ConfirmResult> result) =>
        viewController.ShowAlertInfoAsync(title, message, "Yes", "No", result);

    /// <summary>Presents an alert with a positive and a negative button; <paramref name="result"/> gets the answer.</summary>
    public static Task ShowAlertInfoAsync(this UIViewController viewController, string? title, string message, string positiveButtonText, string negativeButtonText, Action<ConfirmResult> result)
    {
        UIAlertController alert = UIAlertController.Create(title, message, UIAlertControllerStyle.Alert);
        alert.AddAction(UIAlertAction.Create(positiveButtonText, UIAlertActionStyle.Default, _ => result(ConfirmResult.Yes)));
        alert.AddAction(UIAlertAction.Create(negativeButtonText, UIAlertActionStyle.Cancel, _ => result(ConfirmResult.No)));
        return viewController.PresentViewControllerAsync(alert, true);
    }
}
