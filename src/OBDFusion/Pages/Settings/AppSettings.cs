/*
 * The values are read from and written to App.Preferences on each access, so App must be
 * constructed first. The tab key is DisplayTabsForPages followed by the page's ToString, and the
 * navigation mode defaults to HamburgerMenu.
 */
using OCTech.AppCore.Primitives;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// The stored appearance settings of the app.
/// </summary>
public static partial class AppSettings
{
    public static AppNavigationMode AppNavigationMode => App.Preferences!.Get(nameof(AppNavigationMode), AppNavigationMode.HamburgerMenu);

    public static PageTabDisplaySetting DisplayTabsForPages { get; } = new();

    public sealed class PageTabDisplaySetting
    {
        public void SetValue(AppPageItem page, PageTabDisplayMode mode) => App.Preferences!.Set($"{nameof(DisplayTabsForPages)}.{page}", mode);
    }
}
