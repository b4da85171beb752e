// Stand-in for Microsoft.Maui.Controls.PlatformConfiguration: the platform-specific page settings, held as attached properties.
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.PlatformConfiguration
{
    public sealed class iOS : IConfigPlatform
    {
    }

    public sealed class Android : IConfigPlatform
    {
    }

    public sealed class Windows : IConfigPlatform
    {
    }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific
{
    using iOSPlatform = Microsoft.Maui.Controls.PlatformConfiguration.iOS;

    public enum StatusBarHiddenMode { Default, True, False }

    public static class Page
    {
        public static readonly BindableProperty PrefersStatusBarHiddenProperty = BindableProperty.Create("PrefersStatusBarHidden", typeof(StatusBarHiddenMode), typeof(Page), StatusBarHiddenMode.Default);
        /// <summary>
        /// SafeAreaInsets holds only what callers store and stays Thickness.Zero otherwise, since
        /// nothing in this stub fills in the device's insets. On iOS, MAUI sets them from the
        /// platform.
        /// </summary>
        public static readonly BindableProperty SafeAreaInsetsProperty = BindableProperty.Create("SafeAreaInsets", typeof(Thickness), typeof(Page), Thickness.Zero);

        public static IPlatformElementConfiguration<iOSPlatform, Controls.Page> SetPrefersStatusBarHidden(this IPlatformElementConfiguration<iOSPlatform, Controls.Page> config, StatusBarHiddenMode value)
        {
            config.Element.SetValue(PrefersStatusBarHiddenProperty, value);
            return config;
        }

        public static void SetPrefersStatusBarHidden(BindableObject element, StatusBarHiddenMode value) => element.SetValue(PrefersStatusBarHiddenProperty, value);

        public static StatusBarHiddenMode PrefersStatusBarHidden(this IPlatformElementConfiguration<iOSPlatform, Controls.Page> config) =>
            (StatusBarHiddenMode)config.Element.GetValue(PrefersStatusBarHiddenProperty)!;

        public static IPlatformElementConfiguration<iOSPlatform, Controls.Page> SetSafeAreaInsets(this IPlatformElementConfiguration<iOSPlatform, Controls.Page> config, Thickness value)
        {
            config.Element.SetValue(SafeAreaInsetsProperty, value);
            return config;
        }

        public static Thickness SafeAreaInsets(this IPlatformElementConfiguration<iOSPlatform, Controls.Page> config) => (Thickness)config.Element.GetValue(SafeAreaInsetsProperty)!;
    }
}

namespace Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific
{
    using AndroidPlatform = Microsoft.Maui.Controls.PlatformConfiguration.Android;

    public static class TabbedPage
    {
        public static readonly BindableProperty IsSwipePagingEnabledProperty = BindableProperty.Create("IsSwipePagingEnabled", typeof(bool), typeof(TabbedPage), true);
        public static readonly BindableProperty BarSelectedItemColorProperty = BindableProperty.Create("BarSelectedItemColor", typeof(Color), typeof(TabbedPage), null);

        public static IPlatformElementConfiguration<AndroidPlatform, Controls.TabbedPage> SetIsSwipePagingEnabled(this IPlatformElementConfiguration<AndroidPlatform, Controls.TabbedPage> config, bool value)
        {
            config.Element.SetValue(IsSwipePagingEnabledProperty, value);
            return config;
        }

        public static IPlatformElementConfiguration<AndroidPlatform, Controls.TabbedPage> SetBarSelectedItemColor(this IPlatformElementConfiguration<AndroidPlatform, Controls.TabbedPage> config, Color value)
        {
            config.Element.SetValue(BarSelectedItemColorProperty, value);
            return config;
        }
    }
}
