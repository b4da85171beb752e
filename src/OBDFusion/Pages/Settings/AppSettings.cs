using OCTech.AppCore.Primitives;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// The stored appearance settings of the app.
/// </summary>
public static partial class AppSettings
{
    /// <summary>Gets the navigation mode the user chose.</summary>
    public static AppNavigationMode AppNavigationMode => App.Preferences!.Get(nameof(AppNavigationMode), AppNavigationMode.HamburgerMenu);

    /// <summary>Gets where the pages show their tabs.</summary>
    public static PageTabDisplaySetting DisplayTabsForPages { get; } = new();

    /// <summary>
    /// Where the pages show their tabs, by page.
    /// </summary>
    public sealed class PageTabDisplaySetting
    {
        /// <summary>Stores where a page shows its tabs.</summary>
        public void SetValue(AppPageItem page, PageTabDisplayMode mode) => App.Preferences!.Set($"{nameof(DisplayTabsForPages)}.{page}", mode);
    }
}
