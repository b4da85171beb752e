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
    public const string PromptForStartupPage = nameof(PromptForStartupPage);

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
