// Stand-in for CommunityToolkit.Maui: popups shown as modal pages on the text screen, StateContainer, toasts, the file saver, keyboard and markup helpers, and the builder hook.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
    }
}

namespace CommunityToolkit.Maui.Core
{
    public sealed class PopupOpenedEventArgs : EventArgs;

    /// <summary>
    /// The tapped-outside flag is taken but not exposed here, unlike the toolkit, whose arguments
    /// give it as WasDismissedByTappingOutsideOfPopup.
    /// </summary>
    public sealed class PopupClosedEventArgs(object? result, bool wasDismissedByTappingOutsideOfPopup) : EventArgs
    {
        public object? Result { get; } = result;
    }

    public enum ToastDuration { Short, Long }

    public interface IToast
    {
        Task Show(CancellationToken token = default);
        Task Dismiss(CancellationToken token = default);
    }
}

namespace CommunityToolkit.Maui.Core.Primitives
{
    public enum MediaElementState { None, Opening, Buffering, Playing, Paused, Stopped, Failed }
}

namespace CommunityToolkit.Maui.Core.Handlers
{
    public sealed class PopupHandler(Page platformView, IElement virtualView) : IElementHandler
    {
        public object? PlatformView { get; } = platformView;
        public IElement? VirtualView { get; private set; } = virtualView;
        public IMauiContext? MauiContext { get; private set; }

        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;

        public void SetVirtualView(IElement view) => VirtualView = view;

        /// <summary>
        /// Property changes are not passed on in this stub, while the toolkit's handler maps them
        /// onto the native popup.
        /// </summary>
        public void UpdateValue(string property)
        {
        }

        public void DisconnectHandler() => VirtualView = null;
    }
}

namespace CommunityToolkit.Maui.Core.Platform
{
    public static class KeyboardExtensions
    {
    }
}

namespace CommunityToolkit.Maui.Views
{
    using CommunityToolkit.Maui.Core.Handlers;

    internal sealed class PopupPage : ContentPage
    {
        readonly Func<bool> back;

        internal PopupPage(Element hosted, Func<bool> back)
        {
            this.back = back;
            AddLogicalChild(hosted);
        }

        protected override bool OnBackButtonPressed() => back();
    }

    [ContentProperty(nameof(Content))]
    public class Popup : Element
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(Popup), propertyChanged: (b, o, n) =>
        {
            if (o is Element old)
                ((Popup)b).RemoveLogicalChild(old);
            if (n is Element content)
                ((Popup)b).AddLogicalChild(content);
        });
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Popup), Colors.White);
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(Size), typeof(Popup), Size.Zero);

        TaskCompletionSource<object?> result = new();

        public event EventHandler<PopupOpenedEventArgs>? Opened;
        public event EventHandler<PopupClosedEventArgs>? Closed;

        public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty)!; set => SetValue(ColorProperty, value); }
        public Size Size { get => (Size)GetValue(SizeProperty)!; set => SetValue(SizeProperty, value); }
        public bool IsVisible { get; set; } = true;
        public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;
        public object? ResultWhenUserTapsOutsideOfPopup { get; set; }
        public Task<object?> Result => result.Task;

        public void Close(object? result = null) => Finish(result, false);

        public Task CloseAsync(object? result = null, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            Finish(result, false);
            return Task.CompletedTask;
        }

        internal void Open(Page presenter)
        {
            var host = new PopupPage(this, () =>
            {
                if (CanBeDismissedByTappingOutsideOfPopup)
                    Finish(ResultWhenUserTapsOutsideOfPopup, true);
                return true;
            }) { Title = GetType().Name, BindingContext = presenter.BindingContext };
            result = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
            Handler = new PopupHandler(host, this);
            presenter.Navigation.PushModalAsync(host, false);
            Opened?.Invoke(this, new PopupOpenedEventArgs());
        }

        void Finish(object? value, bool tappedOutside)
        {
            if (Handler is not PopupHandler { PlatformView: Page host })
                return;
            Handler = null;
            host.Window?.PopModal(host);
            Closed?.Invoke(this, new PopupClosedEventArgs(value, tappedOutside));
            result.TrySetResult(value);
        }
    }

    public static class PopupExtensions
    {
        public static Task<object?> ShowPopupAsync<TPopup>(this Page page, TPopup popup, CancellationToken token = default) where TPopup : Popup
        {
            popup.Open(page);
            return popup.Result.WaitAsync(token);
        }
    }
}

namespace CommunityToolkit.Maui.Layouts
{
    public static class StateView
    {
        public static readonly BindableProperty StateKeyProperty = BindableProperty.CreateAttached("StateKey", typeof(string), typeof(StateView), null);

        public static string? GetStateKey(BindableObject b) => (string?)b.GetValue(StateKeyProperty);
    }

    public static class StateContainer
    {
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Layout, List<IView>> own = new();

        public static readonly BindableProperty StateViewsProperty = BindableProperty.CreateAttached("StateViews", typeof(IList<View>), typeof(StateContainer), null,
            defaultValueCreator: _ => new List<View>());
        public static readonly BindableProperty CurrentStateProperty = BindableProperty.CreateAttached("CurrentState", typeof(string), typeof(StateContainer), null,
            propertyChanged: (b, _, n) => Show(b as Layout, (string?)n));

        public static IList<View> GetStateViews(BindableObject b) => (IList<View>)b.GetValue(StateViewsProperty)!;

        public static void SetCurrentState(BindableObject b, string? value) => b.SetValue(CurrentStateProperty, value);

        static void Show(Layout? layout, string? state)
        {
            if (layout == null)
                return;
            var children = own.GetValue(layout, l => l.ToList());
            layout.Clear();
            (string.IsNullOrEmpty(state) ? children : GetStateViews(layout).Where(v => StateView.GetStateKey(v) == state).ToList<IView>()).ForEach(layout.Add);
            if (string.IsNullOrEmpty(state))
                own.Remove(layout);
        }
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    public sealed class Toast(string text) : IToast
    {
        public static List<string> Shown { get; } = new();

        public string Text { get; } = text;

        /// <summary>
        /// Duration and text size are ignored here, unlike the toolkit, where they set how long the
        /// toast stays and how large its text is.
        /// </summary>
        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) => new Toast(message);

        /// <summary>
        /// Showing only adds the text to Shown; nothing appears on screen.
        /// </summary>
        public Task Show(CancellationToken token = default)
        {
            lock (Shown)
                Shown.Add(Text);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Dismiss does nothing in this stub.
        /// </summary>
        public Task Dismiss(CancellationToken token = default) => Task.CompletedTask;
    }
}

namespace CommunityToolkit.Maui.Storage
{
    /// <summary>
    /// Unlike the toolkit's type, this record has no IsSuccessful or EnsureSuccess.
    /// </summary>
    public sealed record FileSaverResult(string? FilePath, Exception? Exception)
    {
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    public static class ColorConversionExtensions
    {
    }
}

namespace CommunityToolkit.Maui.Markup
{
    public static class GridExtensions
    {
        public static TBindable Row<TBindable>(this TBindable bindable, int row) where TBindable : BindableObject => Set(bindable, Grid.RowProperty, row);

        public static TBindable Column<TBindable>(this TBindable bindable, int column) where TBindable : BindableObject => Set(bindable, Grid.ColumnProperty, column);

        static TBindable Set<TBindable>(TBindable bindable, BindableProperty property, int value) where TBindable : BindableObject
        {
            bindable.SetValue(property, value);
            return bindable;
        }
    }
}
