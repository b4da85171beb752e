// Stand-in for Apple's UIKit (Xamarin/.NET iOS binding): the application with its scenes and windows, views, colors, images, and view controllers with presented alerts that a caller can answer.
using System.Runtime.InteropServices;
using CoreGraphics;
using Foundation;

namespace UIKit;

public class UIResponder : NSObject
{
    public virtual void ReloadInputViews() { }
    public virtual UIKeyboardInputMode? TextInputMode => null;
}

public class UIKeyboardInputMode : NSObject
{
}

public enum UISceneActivationState : long { Unattached = -1, ForegroundActive, ForegroundInactive, Background }

public class UISceneDelegate : UIResponder
{
    public virtual void DidDisconnect(UIScene scene) { }
    public virtual void WillEnterForeground(UIScene scene) { }
    public virtual void DidBecomeActive(UIScene scene) { }
    public virtual void DidEnterBackground(UIScene scene) { }
}

public class UIScene : UIResponder
{
    public UISceneActivationState ActivationState { get; internal set; } = UISceneActivationState.Unattached;
    public UISceneDelegate? Delegate { get; set; }

    public void ChangeActivationState(UISceneActivationState state)
    {
        var old = ActivationState;
        ActivationState = state;
        if (state == UISceneActivationState.Unattached)
        {
            UIApplication.SharedApplication.ConnectedScenes.Remove(this);
            Delegate?.DidDisconnect(this);
            return;
        }

        UIApplication.SharedApplication.ConnectedScenes.Add(this);
        if (state == UISceneActivationState.Background && old != state) Delegate?.DidEnterBackground(this);
        if (state != UISceneActivationState.Background && old is UISceneActivationState.Background or UISceneActivationState.Unattached) Delegate?.WillEnterForeground(this);
        if (state == UISceneActivationState.ForegroundActive && old != state) Delegate?.DidBecomeActive(this);
    }
}

public class UIWindowScene : UIScene
{
    internal readonly List<UIWindow> windows = new();
    public UIWindow[] Windows => windows.ToArray();
    public UIWindow? KeyWindow => windows.FirstOrDefault(w => w.IsKeyWindow);
}

public class UIApplication : UIResponder
{
    public static UIApplication SharedApplication { get; } = new();

    /// <summary>
    /// One foreground-active scene with a key window and an empty root view controller exists from
    /// the start, whereas on iOS scenes are connected by the system and windows are created by the
    /// app.
    /// </summary>
    UIApplication()
    {
        var scene = new UIWindowScene { ActivationState = UISceneActivationState.ForegroundActive };
        _ = new UIWindow(scene) { RootViewController = new UIViewController(), IsKeyWindow = true };
        ConnectedScenes.Add(scene);
    }

    public NSSet<UIScene> ConnectedScenes { get; } = new();
    public UIWindow[] Windows => ConnectedScenes.OfType<UIWindowScene>().SelectMany(s => s.windows).ToArray();
    public UIWindow? KeyWindow => Windows.FirstOrDefault(w => w.IsKeyWindow);
}

public class UIView : UIResponder
{
    readonly List<UIView> subviews = new();
    public UIView[] Subviews => subviews.ToArray();
    public NSObject Appearance { get; } = new();
    public virtual CGRect Frame { get; set; }
    public virtual bool Hidden { get; set; }
    public virtual UIColor? BackgroundColor { get; set; }
    public virtual UIColor? TintColor { get; set; }
}

public class UIWindow : UIView
{
    public UIWindow(UIWindowScene windowScene) => (WindowScene = windowScene).windows.Add(this);
    public UIWindowScene WindowScene { get; }
    public bool IsKeyWindow { get; internal set; }
    public virtual UIViewController? RootViewController { get; set; }
}

public class UIViewController : UIResponder
{
    public virtual string? Title { get; set; }
    public UIViewController? PresentedViewController { get; private set; }
    public UIViewController? PresentingViewController { get; private set; }

    /// <summary>
    /// The animated flag is ignored and the completion handler runs synchronously, whereas UIKit
    /// completes the presentation later, after any animation, and calls the handler then.
    /// </summary>
    public virtual void PresentViewController(UIViewController viewControllerToPresent, bool animated, Action? completionHandler)
    {
        if (PresentedViewController != null || viewControllerToPresent.PresentingViewController != null)
        {
            Console.Error.WriteLine($"Attempt to present {viewControllerToPresent.Class} on {Class} which is already presenting");
            return;
        }

        PresentedViewController = viewControllerToPresent;
        viewControllerToPresent.PresentingViewController = this;
        completionHandler?.Invoke();
    }

    public virtual Task PresentViewControllerAsync(UIViewController viewControllerToPresent, bool animated)
    {
        var done = new TaskCompletionSource();
        PresentViewController(viewControllerToPresent, animated, () => done.TrySetResult());
        return done.Task;
    }

    /// <summary>
    /// The chain above the presenter is torn down at once and the completion runs synchronously,
    /// whereas UIKit dismisses with the requested animation and calls the handler when it ends.
    /// </summary>
    public virtual void DismissViewController(bool animated, Action? completionHandler)
    {
        var presenter = PresentedViewController != null ? this : PresentingViewController;
        for (var vc = presenter?.PresentedViewController; vc != null; vc = vc.PresentedViewController)
        {
            vc.PresentingViewController!.PresentedViewController = null;
            vc.PresentingViewController = null;
        }

        completionHandler?.Invoke();
    }
}

public enum UIAlertControllerStyle : long { ActionSheet, Alert }

public enum UIAlertActionStyle : long { Default, Cancel, Destructive }

public class UIAlertAction : NSObject
{
    internal Action<UIAlertAction>? handler;
    public string? Title { get; private set; }
    public UIAlertActionStyle Style { get; private set; }
    public bool Enabled { get; set; } = true;

    public static UIAlertAction Create(string? title, UIAlertActionStyle style, Action<UIAlertAction>? handler) => new() { Title = title, Style = style, handler = handler };
}

public class UIAlertController : UIViewController
{
    readonly List<UIAlertAction> actions = new();
    public string? Message { get; set; }
    public UIAlertControllerStyle PreferredStyle { get; private set; }
    public UIAlertAction[] Actions => actions.ToArray();

    public static UIAlertController Create(string? title, string? message, UIAlertControllerStyle preferredStyle) => new() { Title = title, Message = message, PreferredStyle = preferredStyle };

    public void AddAction(UIAlertAction action) => actions.Add(action);

    public static UIAlertController? Presented
    {
        get
        {
            UIAlertController? top = null;
            for (var vc = UIApplication.SharedApplication.KeyWindow?.RootViewController?.PresentedViewController; vc != null; vc = vc.PresentedViewController)
                if (vc is UIAlertController a) top = a;
            return top;
        }
    }

    public bool Answer(string actionTitle)
    {
        var action = actions.FirstOrDefault(a => a.Enabled && string.Equals(a.Title, actionTitle, StringComparison.OrdinalIgnoreCase));
        if (action == null) return false;
        DismissViewController(true, () => action.handler?.Invoke(action));
        return true;
    }

    public string Describe() => string.Join("\n", new[] { Title, Message }.Where(s => !string.IsNullOrEmpty(s)).Concat(actions.Select(a => a.Enabled ? $"[{a.Title}]" : $"[{a.Title}] (disabled)")));

    public override string ToString() => Describe();
}

public class UIColor(NFloat red, NFloat green, NFloat blue, NFloat alpha) : NSObject
{
    public static UIColor Clear { get; } = new(0, 0, 0, 0);
    public static UIColor Gray { get; } = new(0.5f, 0.5f, 0.5f, 1);
    readonly (NFloat R, NFloat G, NFloat B, NFloat A) rgba = (red, green, blue, alpha);
    public override bool Equals(object? obj) => obj is UIColor c && c.rgba == rgba;
    public override int GetHashCode() => rgba.GetHashCode();
    public override string ToString() => $"UIColor({rgba.R:0.###}, {rgba.G:0.###}, {rgba.B:0.###}, {rgba.A:0.###})";
}

public class UIImage : NSObject
{
    public UIImage() { }
    /// <summary>
    /// Only records the name, whereas UIKit reads the image from that file.
    /// </summary>
    public UIImage(string filename) => Name = filename;
    public string? Name { get; }
    /// <summary>
    /// Any non-empty name yields an image here, whereas UIKit returns null for names that are not
    /// system symbols.
    /// </summary>
    public static UIImage? GetSystemImage(string name) => string.IsNullOrEmpty(name) ? null : new UIImage(name);
    /// <summary>
    /// Gives the UTF-8 bytes of the name, not PNG-encoded image data as UIKit does.
    /// </summary>
    public NSData? AsPNG() => new(System.Text.Encoding.UTF8.GetBytes(Name ?? string.Empty));
    public override string ToString() => Name ?? "image";
}

public class UIImageView : UIView
{
    public virtual UIImage? Image { get; set; }
}

public class UITextField : UIView
{
    public override UIKeyboardInputMode? TextInputMode { get; } = new();
}

public class UITextView : UIView
{
    public override UIKeyboardInputMode? TextInputMode { get; } = new();
}

public interface IUIScrollViewDelegate
{
}

public class DraggingEventArgs(bool willDecelerate) : EventArgs
{
    public bool WillDecelerate { get; } = willDecelerate;
}

public class UIScrollView : UIView
{
    public virtual CGSize ContentSize { get; set; }
    public virtual CGPoint ContentOffset { get; set; }
    public virtual IUIScrollViewDelegate? Delegate { get => WeakDelegate as IUIScrollViewDelegate; set => WeakDelegate = value as NSObject; }
    public virtual NSObject? WeakDelegate { get; set; }
    public event EventHandler<DraggingEventArgs>? DraggingEnded;
    public event EventHandler? DecelerationEnded;

    /// <summary>
    /// The offset changes at once whatever animated says and no scroll delegate callbacks are made,
    /// whereas UIKit may animate and reports the scrolling to its delegate.
    /// </summary>
    public virtual void SetContentOffset(CGPoint contentOffset, bool animated) => ContentOffset = contentOffset;
}
