/*
 * Raises one ScrollingEnded event when the iOS scroll view comes to rest, whether a drag ends
 * without momentum or a deceleration finishes, and lets callers set the horizontal offset. Handler
 * swaps drive all of the wiring. OnHandlerChanging unhooks the outgoing native view and hooks
 * DecelerationEnded on the incoming one. OnHandlerChanged then wraps the native delegate in
 * UiScrollViewCustomDelegate, widens image subviews and hooks DraggingEnded.
 */
using System;
using CoreGraphics;
using Microsoft.Maui.Controls.Handlers.Compatibility;
using Microsoft.Maui.Handlers;
using UIKit;

namespace OBDFusion.Views;

/// <inheritdoc />
public sealed class PagingScrollView : ScrollView
{
    /// <inheritdoc />
    protected override sealed void OnHandlerChanging(HandlerChangingEventArgs args)
    {
        // The outgoing native view is unhooked only when it still has a delegate set.
        if (args.OldHandler is ScrollViewHandler { PlatformView.WeakDelegate: not null } oldHandler)
        {
            oldHandler.PlatformView.Delegate = null!;
            oldHandler.PlatformView.DraggingEnded -= ScrollViewOnDraggingEnded;
            oldHandler.PlatformView.DecelerationEnded -= ScrollViewOnDecelerationEnded;
        }

        if (args.NewHandler is ScrollViewHandler newHandler)
        {
            newHandler.PlatformView.DecelerationEnded += ScrollViewOnDecelerationEnded;
        }

        base.OnHandlerChanging(args);
    }

    /// <inheritdoc />
    protected override sealed void OnHandlerChanged()
    {
        if (Handler is not ScrollViewHandler scrollViewHandler)
        {
            return;
        }

        var scrollView = scrollViewHandler.PlatformView;
        var delegateWrapper = scrollView.Delegate;
        var childs = scrollView.Subviews;
        if (childs is { Length: > 0 })
        {
            for (var i = 0; i < childs.Length; i++)
            {
                var child = childs[i];
                if (child.GetType() == typeof(UIKit.UIImageView))
                {
                    // let the image scroll the full page, not only the (self.ScrollView Bounds)
                    var childFrame = child.Frame;
                    childFrame.Width = scrollView.ContentSize.Width;
                    child.Frame = childFrame;
                }
            }
        }
        // The previous delegate is passed to the wrapper, and the wrapper becomes the native
        // delegate; OnHandlerChanging clears it again when the handler is swapped out.
        scrollView.Delegate = new UiScrollViewCustomDelegate(delegateWrapper, scrollView);

        // DraggingEnded is hooked here, after the handler is set, while DecelerationEnded is
        // hooked in OnHandlerChanging; both feed ScrollingEnded.
        scrollView.DraggingEnded += ScrollViewOnDraggingEnded;
    }

    internal void ScrollToX(double x, bool animated)
    {
        if (Handler is not ScrollViewHandler scrollViewHandler)
        {
            return;
        }

        var scrollView = scrollViewHandler.PlatformView;
        // Only X changes; the current vertical offset is kept.
        scrollView.SetContentOffset(new CGPoint(x, scrollView.ContentOffset.Y), animated);
    }

    private void ScrollViewOnDraggingEnded(object? sender, DraggingEventArgs args)
    {
        // When the drag hands over to momentum, DecelerationEnded raises the event later, so
        // returning here avoids reporting the same stop twice.
        if (args.WillDecelerate)
        {
            return;
        }

        ScrollingEnded?.Invoke(this, new EventArgs());
    }

    private void ScrollViewOnDecelerationEnded(object? sender, EventArgs args)
    {
        ScrollingEnded?.Invoke(this, new EventArgs());
    }

    internal event EventHandler ScrollingEnded = null!;
}
