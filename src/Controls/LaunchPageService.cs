using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.Utilities.Settings;

namespace OBDFusion.Controls;

/// <summary>
/// Holds the main-menu entry to open when the app starts for it (for example from the car screen); it is opened once.
/// </summary>
public sealed class OpenPageService
{
    LauncherPageItem? launcherPageLaunchItem;

    /// <summary>Gets the entry to open, and clears it; or sets it.</summary>
    public LauncherPageItem? LauncherPageLaunchItem
    {
        get
        {
            var item = launcherPageLaunchItem;
            launcherPageLaunchItem = null;
            return item;
        }
        set => launcherPageLaunchItem = value;
    }
}

/// <summary>
/// Asks the user, where the settings say so, which page to start on.
/// </summary>
public sealed class LaunchPageService(Preferences preferences, LauncherPageManager launcherPageManager)
{
    /// <summary>The setting that makes the app ask for the start page.</summary>
    public const string PromptForStartupPage = nameof(PromptForStartupPage);

    /// <summary>Asks for the start page when the setting is on; returns the chosen entry, or null.</summary>
    public async Task<LauncherPageItem?> ShouldPromptForStartupPage(Page page)
    {
        if (!preferences.Get(PromptForStartupPage, false) || launcherPageManager.Items.Count == 0)
        {
            return null;
        }

        var title = await page.DisplayActionSheet("Start page", "Main menu", null, launcherPageManager.Items.Select(i => i.Title).ToArray());
        return launcherPageManager.Items.FirstOrDefault(i => i.Title == title);
    }
}
