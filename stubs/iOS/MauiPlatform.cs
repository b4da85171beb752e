// Stand-in for the iOS side of .NET MAUI: the scene delegate, property mappers, the handlers whose mappers the app extends over UIKit views, and the color and image conversions to UIKit.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;
using UIKit;

namespace Microsoft.Maui
{
    public class MauiUISceneDelegate : UISceneDelegate
    {
        public virtual UIWindow? Window { get; set; }

        public override void WillEnterForeground(UIScene scene) => Window ??= (scene as UIWindowScene)?.KeyWindow;
    }

    public interface IPropertyMapper
    {
        Action<IElementHandler, IElement>? GetProperty(string key);
        void UpdateProperties(IElementHandler elementHandler, IElement virtualView);
        void UpdateProperty(IElementHandler elementHandler, IElement virtualView, string property);
    }

    public interface IPropertyMapper<out TVirtualView, out TViewHandler> : IPropertyMapper where TVirtualView : IElement where TViewHandler : IElementHandler
    {
        void Add(string key, Action<TViewHandler, TVirtualView> action);
    }

    public class PropertyMapper<TVirtualView, TViewHandler> : IPropertyMapper<TVirtualView, TViewHandler> where TVirtualView : IElement where TViewHandler : IElementHandler
    {
        readonly Dictionary<string, Action<IElementHandler, IElement>> mappings = new();

        public void Add(string key, Action<TViewHandler, TVirtualView> action) => mappings[key] = (h, v) => action((TViewHandler)h, (TVirtualView)v);
        public Action<IElementHandler, IElement>? GetProperty(string key) => mappings.GetValueOrDefault(key);
        public void UpdateProperties(IElementHandler elementHandler, IElement virtualView) { foreach (var m in mappings.Values.ToList()) m(elementHandler, virtualView); }
        public void UpdateProperty(IElementHandler elementHandler, IElement virtualView, string property) => GetProperty(property)?.Invoke(elementHandler, virtualView);
    }

    public static class PropertyMapperExtensions
    {
        public static void AppendToMapping<TVirtualView, TViewHandler>(this IPropertyMapper<TVirtualView, TViewHandler> propertyMapper, string key, Action<TViewHandler, TVirtualView> method)
            where TVirtualView : IElement where TViewHandler : IElementHandler
        {
            var previous = propertyMapper.GetProperty(key);
            propertyMapper.Add(key, (h, v) =>
            {
                previous?.Invoke(h, v);
                method(h, v);
            });
        }
    }

    public interface IImageSourceServiceResult : IDisposable
    {
        bool IsResolutionDependent { get; }
        bool IsDisposed { get; }
    }

    public interface IImageSourceServiceResult<out T> : IImageSourceServiceResult
    {
        T Value { get; }
    }

    public sealed class ImageSourceServiceResult(UIImage image) : IImageSourceServiceResult<UIImage>
    {
        public UIImage Value { get; } = image;
        public bool IsResolutionDependent => false;
        public bool IsDisposed { get; private set; }
        public void Dispose() => IsDisposed = true;
    }
}

namespace Microsoft.Maui.Platform
{
    using Microsoft.Maui.Graphics;

    public class MauiTextField : UITextField
    {
    }

    public static class ColorExtensions
    {
        public static UIColor ToPlatform(this Color color) => new(color.Red, color.Green, color.Blue, color.Alpha);
    }

    public static class ImageSourceExtensions
    {
        /// <summary>
        /// No image is read: the result just wraps a UIImage named after the file or the source's
        /// description and is passed synchronously, whereas MAUI resolves the source through its
        /// image source services and loads the image data.
        /// </summary>
        public static void LoadImage(this IImageSource? source, IMauiContext mauiContext, Action<IImageSourceServiceResult<UIImage>?>? finished = null)
        {
            var name = source is null || source.IsEmpty ? null : (source as FileImageSource)?.File ?? (source as ImageSource)?.Describe();
            finished?.Invoke(string.IsNullOrEmpty(name) ? null : new ImageSourceServiceResult(new UIImage(name)));
        }
    }
}

namespace Microsoft.Maui.Handlers
{
    public abstract class ViewHandler<TVirtualView, TPlatformView>(IPropertyMapper mapper) : IViewHandler where TVirtualView : class, IElement where TPlatformView : class
    {
        TPlatformView? platformView;

        public TPlatformView PlatformView => platformView ?? Connect(platformView = CreatePlatformView());

        TPlatformView Connect(TPlatformView view)
        {
            ConnectHandler(view);
            return view;
        }

        public TVirtualView? VirtualView { get; private set; }
        public IMauiContext? MauiContext { get; private set; }
        object? IElementHandler.PlatformView => PlatformView;
        IElement? IElementHandler.VirtualView => VirtualView;

        protected abstract TPlatformView CreatePlatformView();
        protected virtual void ConnectHandler(TPlatformView platformView) { }
        protected virtual void DisconnectHandler(TPlatformView platformView) { }

        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;

        public virtual void SetVirtualView(IElement view)
        {
            VirtualView = (TVirtualView)view;
            _ = PlatformView;
            if (view.Handler != this) view.Handler = this;
            mapper.UpdateProperties(this, view);
        }

        public void UpdateValue(string property)
        {
            if (VirtualView != null) mapper.UpdateProperty(this, VirtualView, property);
        }

        public void DisconnectHandler()
        {
            if (platformView != null) DisconnectHandler(platformView);
            platformView = null;
        }
    }

    public class EntryHandler() : ViewHandler<Entry, MauiTextField>(Mapper)
    {
        /// <summary>
        /// Starts empty, so setting a virtual view runs only the mappings the app appends, whereas
        /// MAUI's mapper already holds its own mappings for text, colors and other entry
        /// properties.
        /// </summary>
        public static IPropertyMapper<Entry, EntryHandler> Mapper { get; } = new PropertyMapper<Entry, EntryHandler>();
        protected override MauiTextField CreatePlatformView() => new();
    }

    public class PageHandler() : ViewHandler<Page, UIView>(Mapper)
    {
        public static IPropertyMapper<Page, PageHandler> Mapper { get; } = new PropertyMapper<Page, PageHandler>();
        protected override UIView CreatePlatformView() => new();
    }

    public class ScrollViewHandler() : ViewHandler<ScrollView, UIScrollView>(Mapper)
    {
        public static IPropertyMapper<ScrollView, ScrollViewHandler> Mapper { get; } = new PropertyMapper<ScrollView, ScrollViewHandler>();
        protected override UIScrollView CreatePlatformView() => new();
    }

    public class WebViewHandler() : ViewHandler<WebView, UIView>(Mapper)
    {
        public static IPropertyMapper<WebView, WebViewHandler> Mapper { get; } = new PropertyMapper<WebView, WebViewHandler>();
        protected override UIView CreatePlatformView() => new();
    }
}

namespace Microsoft.Maui.Controls.Handlers.Compatibility
{
    public class VisualElementRenderer<TElement> : UIView where TElement : VisualElement
    {
        public TElement? Element { get; protected set; }
    }
}
