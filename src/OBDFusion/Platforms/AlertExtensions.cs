using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Primitives;
using Foundation;
using OCTech.Core;
using OCTech.Utilities;
using UIKit;
using E = OCTech.Utilities.Strings.Constants.Errors;

namespace OBDFusion.Platforms;

using Extensions = OCTech.Core.Extensions;

/// <summary>
/// Provides extension methods for displaying alerts in an iOS application using UIAlertController.
/// </summary>
public static class AlertExtensions
{
    /// <summary>
    /// Displays a confirmation message box with two choices, a Yes button and a No button.
    /// </summary>
    /// <param name="title">The title of the confirmation box.</param>
    /// <param name="message">The message to display in the confirmation box.</param>
    /// <param name="positiveButtonText">The text for the Positive button. </param>
    /// <param name="negativeButtonText">The text for the Negative button.</param>
    /// <param name="canceledAction">The action to perform when the Cancel button is pressed. Optional; pass <c>null</c> for no action.</param>
    /// <returns><c>true</c> if the Positive button is clicked, <c>false</c> if the Negative button is clicked.</returns>
    public static Task<bool> ConfirmationAsync(string? title, string message, string positiveButtonText, string negativeButtonText, Action? canceledAction)
    {
        // TrySet* is used throughout because the button callback and the continuation below may
        // both try to complete this source, and only the first call takes effect.
        var tcs = new TaskCompletionSource<bool>();

        // TaskScheduler.FromCurrentSynchronizationContext throws when the calling thread has no
        // synchronization context, so call this from the UI thread. The returned task is
        // discarded; its outcome reaches the caller only through the continuation.
        _ = KeyWindow!.RootViewController!.ShowAlertInfoAsync(title, message, positiveButtonText, negativeButtonText, result =>
            {
                // Any result other than Yes counts as a negative answer.
                if (result == ConfirmResult.Yes)
                {
                    tcs.TrySetResult(true);
                }
                else
                {
                    tcs.TrySetResult(false);

                    // The source is completed first. Because it was created without
                    // RunContinuationsAsynchronously, an awaiting caller may resume before
                    // canceledAction runs.
                    canceledAction?.Invoke();
                }
            })
            .ContinueWith(
                t =>
                {
					// A successful completion is not forwarded here; the button callback is the
					// only source of true or false.
					if (t.IsCanceled)
					{
						tcs.TrySetCanceled();
					}
					else if (t.IsFaulted)
					{
						tcs.TrySetException(t.Exception!);
					}
				},
                TaskScheduler.FromCurrentSynchronizationContext());

        // After 30 seconds the caller gets a TimeoutException. The alert stays on screen, and a
        // later tap only completes the abandoned source.
        return tcs.Task.WaitAsync(TimeSpan.FromSeconds(30))!;
    }

    /// <summary>
    /// Displays a confirmation message box with two choices, a Yes button and a No button.
    /// Defaults to arbitrary localized Yes and No Respond buttons.
    /// </summary>
    /// <param name="title">The title of the confirmation box.</param>
    /// <param name="message">The message to display in the confirmation box.</param>
    /// <returns><c>true</c> if the Positive button is clicked, <c>false</c> if the Negative button is clicked.</returns>
    public static Task<bool> ConfirmationAsync(string? title, string message, Action? canceled)
    {
        var tcs = new TaskCompletionSource<bool>();

        // With no root view controller, the whole chain is skipped and nothing completes the
        // source, so the caller gets a TimeoutException after 30 seconds.
        _ = KeyWindow!.RootViewController?.ShowAlertInfoAsync(title, message, result =>
		{
			if (result == ConfirmResult.Yes)
			{
				tcs.TrySetResult(true);
			}
			else
			{
				tcs.TrySetResult(false);
				// As above, the result is set before canceled runs, so an awaiting caller may
				// resume first.
				canceled?.Invoke();
			}
		})
		.ContinueWith(
			t =>
			{
				if (t.IsCanceled)
				{
					tcs.TrySetCanceled();
				}
				else if (t.IsFaulted)
				{
					tcs.TrySetException(t.Exception!);
				}
			},
			TaskScheduler.FromCurrentSynchronizationContext());

        return tcs.Task.WaitAsync(TimeSpan.FromSeconds(30))!;
    }

    /// <summary>
    /// Displays a message and awaits a user choice between positive, neutral and negative default responses.
    /// If the user has not pressed any of the buttons within the designated timeout, throws a <see cref="TimeoutException"/>.
    /// </summary>
    /// <param name="title">The title to display in the dialog.</param>
    /// <param name="message">The message to display.</param>
    /// <param name="positiveButtonText">Text label for the positive button.</param>
    /// <param name="neutralButtonText">Text label for the neutral button.</param>
    /// <param name="negativeButtonText">Text label for the negative button.</param>
    /// <returns>The confirmation result value.</returns>
    public static async Task<ThreeButtonAlertResult> ShowThreeButtonAlertAsync(
        string title,
        string message,
        string positiveButtonText,
        string neutralButtonText,
        string negativeButtonText)
    {
        var tcs = new TaskCompletionSource<ThreeButtonAlertResult>();

        // TrySetResult makes only the first button tap count; later taps are ignored.
        void SetResult(ThreeButtonAlertResult result) => tcs.TrySetResult(result);

        UIAlertController alert = UIAlertController.Create(title, message, UIAlertControllerStyle.Alert);

        alert.AddAction(UIAlertAction.Create(positiveButtonText, UIAlertActionStyle.Default, _ => SetResult(ThreeButtonAlertResult.Positive)));
        alert.AddAction(UIAlertAction.Create(neutralButtonText, UIAlertActionStyle.Default, _ => SetResult(ThreeButtonAlertResult.Neutral)));

        // UIKit allows a single Cancel-style action per alert, and here it maps to Negative.
        alert.AddAction(UIAlertAction.Create(negativeButtonText, UIAlertActionStyle.Cancel, _ =>
            SetResult(ThreeButtonAlertResult.Negative)));

        // This await ends when the alert is shown, not when a button is pressed, so the 30-second
        // timeout starts after presentation.
        await KeyWindow!.RootViewController!.PresentViewControllerAsync(alert, true);

        // new TimeSpan(0, 0, 30) is 30 seconds; on expiry WaitAsync throws TimeoutException.
        return await tcs.Task.WaitAsync(new TimeSpan(0, 0, 30));
    }

    [SuppressMessage("Interoperability", "CA1416:Validate platform compatibility", Justification = "Code is considered OS independent when OBDFusion or MauiMaui projects base OS release .NET 7+.")]
    [SupportedOSPlatform("ios11.0")]
    [SupportedOSPlatform("maccatalyst")]
    [SupportedOSPlatform("tvos")]
    [SupportedOSPlatform("macos10.15")]
    internal static async Task<ICloseableMessageDialog> ShowAlertWithoutOKAsync(this UIViewController vc, string? title, string message)
    {
        // The alert has no actions, so the user cannot dismiss it; only Close or CloseAsync on the
        // returned wrapper removes it.
        UIAlertController alert = UIAlertController.Create(title, message, UIAlertControllerStyle.Alert);
        await vc.PresentViewControllerAsync(alert, true);

        return new UIAlertControllerClosable(alert);
    }

    /// <summary>
    /// Gets the key window of the current application.
    /// </summary>
    internal static UIWindow? KeyWindow => Extensions.DetectMainThread(() =>
    {
        // The fallback order is: the key window, then a window whose class is exactly UIWindow
        // (IsMemberOfClass excludes subclasses), then the first window, then the key window of the
        // foreground-active scene.
        UIWindow? keyWindow = UIApplication
            .SharedApplication.Windows.FirstOrDefault(x => x.IsKeyWindow);

        if (keyWindow == null)
        {
            keyWindow = UIApplication
                .SharedApplication.Windows.FirstOrDefault(x => x.IsMemberOfClass(new ObjCRuntime.Class(typeof(UIWindow))));
        }

        if (keyWindow == null)
        {
			keyWindow = UIApplication
			    .SharedApplication.Windows.FirstOrDefault();
		}

        if (keyWindow == null)
        {
            // This is reached only when the application's window list yielded nothing.
            keyWindow = ActiveScene!.Windows.FirstOrDefault(x => x.IsKeyWindow);
        }

        return keyWindow;
    });

    /// <summary>
    /// Gets the active window scene.
    /// </summary>
    private static UIWindowScene? ActiveScene => UIApplication
        .SharedApplication.ConnectedScenes.ToArray().OfType<UIWindowScene>().FirstOrDefault(x => x.ActivationState == UIKit.UISceneActivationState.ForegroundActive);

    /// <summary>
    /// Suppresses the UIKeyboardHidingView property.
    /// </summary>
    internal static void KeyboardHidingViewSuppress()
    {
#pragma warning disable CA1416
        // Holds the input mode of the last text field or text view found, so the finally block can
        // dispose it.
        UIKeyboardInputMode? kbInput = null;

        // Note: can fail if no longer an available view controller hierarchy
        try
        {
            foreach (UIView view in KeyWindow!.Subviews)
            {
                // The outer view needs an exact class-name match, the inner one an ordinal
                // substring match. The breaks limit each level to the first match.
                if (view.Class.Description == "UIKeyboardHiddenView")
                {
                    foreach (UIView nextView in view.Subviews)
                    {
                        if (nextView.Class.Description.Contains(
                            "UIKeyboardHidingView",
                            StringComparison.Ordinal))
                        {
                            foreach (UIView child in nextView.Subviews)
                            {
                                try
                                {
                                    if (child.GetType() == typeof(UITextField))
                                    {
                                        kbInput = ((UITextField)child).TextInputMode;
                                    }
                                    else if (child.GetType() == typeof(UITextView))
                                    {
                                        kbInput = ((UITextView)child).TextInputMode;
                                    }
                                }
                                finally
                                {
                                    // The child is hidden even when reading TextInputMode throws.
                                    child.Hidden = true;
                                }
                            }

                            break;
                        }
                    }

                    break;
                }
            }
        }
        catch (Exception ex) when (!Extensions.IsFatal(ex))
        {
            // A failure while reporting is swallowed so it never escapes this method; the
            // reporting task is not awaited.
            try
            {
				var errorService = App.ErrorService;
				if (errorService is not null)
				{
					_ = errorService.HandleNonFatalAsync(ex, $"{E.ERR_IOS_MAUI_SDK_BUG}\n\n{ex.Message}");
				}
            }
            catch
            {
                // noop
            }
        }
        finally
        {
#pragma warning restore CA1416

            // Runs whether or not the view walk failed.
            kbInput?.Dispose();
        }
    }

    private sealed class UIAlertControllerClosable : ICloseableMessageDialog
    {
        /// <summary>
        /// Completed only when the dismissal animation finishes.
        /// </summary>
        private readonly TaskCompletionSource closedTaskCompletionSource;

        private UIAlertController controller;

        public UIAlertControllerClosable(UIAlertController controller)
        {
            this.controller = controller;
            this.closedTaskCompletionSource = new TaskCompletionSource();
        }

        internal UIAlertController AlertController => this.controller;

        /// <summary>
        /// Sets the message content of the alert dialog.
        /// </summary>
        /// <param name="message">The message to be displayed in the alert dialog.</param>
        public void SetMessage(string message) => Extensions.DetectMainThread(
            () =>
            {
                UIAlertController ctrl = this.AlertController;
                ctrl.Message = message;

                UIWindow keyWindow = KeyWindow!;
                UIViewController? presentedController = keyWindow.RootViewController?.PresentedViewController;

                if (presentedController != ctrl)
                {
                    // If the alert is not the presented controller, it is presented again on top
                    // of whatever is presented, or on the root when nothing is.
                    _ = (presentedController ?? keyWindow.RootViewController!)?.PresentViewControllerAsync(ctrl, true);
                }
            });

        async Task ICloseableAsync.CloseAsync() => await this.DismissViewControllerAsync();

        public void Close() => _ = this.DismissViewControllerAsync();

        /// <summary>
        /// The synchronous interface event accepts and drops handlers; only the AsyncEventHandler
        /// event below is ever raised.
        /// </summary>
        event EventHandler? ICloseableMessageDialog.CloseRequested
        {
            add { }
            remove { }
        }

        private AsyncEventHandler? _closeRequested;

        public event AsyncEventHandler? CloseRequested
        {
            add => this._closeRequested += value;
            remove => this._closeRequested -= value;
        }

        private Task DismissViewControllerAsync() => Extensions.DetectMainThreadAsync(
                () =>
                {
                    var alertController = this.AlertController;

                    void RunClosed() => alertController.DismissViewController(true, () =>
                        {
                            _ = this.closedTaskCompletionSource.TrySetResult();
                        });

                    // Dismissal waits on the task from the close handlers and then runs whatever
                    // that task's outcome was; Cancel on the args is never read. With several
                    // subscribers, the multicast Invoke returns only the last handler's task.
                    _ = (this._closeRequested?.Invoke(null, new CancelEventArgs()) ?? Task.CompletedTask)
                        .ContinueWith((_, _) => RunClosed(), null, TaskContinuationOptions.ExecuteSynchronously);
                    });
    }
}
