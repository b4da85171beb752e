/*
 * Base page that forwards its life cycle to an optional responder. Loaded calls OnSetup, and
 * Unloaded calls OnTearDown. OnFocused runs after the base OnAppearing, and OnLostFocus runs
 * before the base OnDisappearing. Every constructor ends in the responder constructor, which
 * stores the responder and subscribes both load events. The callback constructor wraps four
 * delegates in a private adapter, and ViewModelType lets a subclass resolve its binding context
 * from the app's services.
 */
using Microsoft.Maui.Controls;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Common;

public abstract class LifecycleContentPage : ContentPage
{
    /// <summary>
    /// Null when built through the parameterless or error-service-only constructors, so each
    /// forward uses a null-conditional call and is skipped.
    /// </summary>
    readonly ILifecycleResponder? responder;
    protected LifecycleContentPage()
        : this((ILifecycleResponder)null!)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected LifecycleContentPage(ILifecycleResponder responder, bool hideNavigationBarButtons = false)
    {
        this.responder = responder;
        // The flag is acted on only when true. Passing false leaves the page's existing
        // navigation-bar and back-button settings untouched.
        if (hideNavigationBarButtons)
        {
            NavigationPage.SetHasNavigationBar(this, !hideNavigationBarButtons);
            NavigationPage.SetHasBackButton(this, !hideNavigationBarButtons);
        }

        Unloaded += LifecycleContentPage_Unloaded;
        Loaded += LifecycleContentPage_Loaded;
    }

    /// <summary>Sets the page's view model: the app's service of this type.</summary>
    protected Type ViewModelType
    {
        set => BindingContext = App.Services!.GetService(value);
    }

    protected LifecycleContentPage(INavigationService navigationService, INotificationService notificationService, IErrorService errorService,
        IDispatcherService dispatcherService, ILoggerService loggerService, Action onTearDown, Action onSetup, Action onFocused, Action onLostFocus)
        : this(new LifecycleCallbacks(onSetup, onTearDown, onFocused, onLostFocus))
    {
    }

    protected LifecycleContentPage(IErrorService errorService)
        : this((ILifecycleResponder?)null!)
    {
    }

    protected LifecycleContentPage(ILifecycleResponder responder, IErrorService errorService)
        : this(responder)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LifecycleContentPage_Unloaded(object? sender, EventArgs e)
    {
        responder?.OnTearDown();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LifecycleContentPage_Loaded(object? sender, EventArgs e)
    {
        responder?.OnSetup();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        responder?.OnFocused();
    }

    protected override void OnDisappearing()
    {
        responder?.OnLostFocus();
        base.OnDisappearing();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected static void LogError(Exception ex)
    { }

    /// <summary>
    /// Adapts four plain delegates to ILifecycleResponder. Each method invokes its delegate
    /// directly, so a null delegate throws when that event fires.
    /// </summary>
    sealed class LifecycleCallbacks(Action onSetup, Action onTearDown, Action onFocused, Action onLostFocus) : ILifecycleResponder
    {
        public void OnSetup() => onSetup();

        public void OnTearDown() => onTearDown();

        public void OnFocused() => onFocused();

        public void OnLostFocus() => onLostFocus();
    }
}
