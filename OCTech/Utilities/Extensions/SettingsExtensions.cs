using Microsoft.Extensions.DependencyInjection;
using OCTech.Utilities.Settings;

namespace OCTech.Utilities.Extensions;

/// <summary>
/// Names of the settings for the user.
/// </summary>
public static class SettingsExtensions
{
    /// <summary>Gets the title of an alerts category.</summary>
    public static string GetFriendlyName(this AlertsCategory category) => $"{category} alerts";
}

/// <summary>
/// The lifecycle of a page.
/// </summary>
public sealed class PageLifecycle(Page page)
{
    /// <summary>Runs work the first time the page appears; a failure is shown.</summary>
    public void OnFirstAppear(Func<Task> work)
    {
        async void Appeared(object? sender, EventArgs e)
        {
            page.Appearing -= Appeared;
            try
            {
                await work();
            }
            catch (Exception ex)
            {
                await IPlatformApplication.Current!.Services.GetRequiredService<AppCore.Services.IErrorService>().HandleErrorAsync(ex);
            }
        }

        page.Appearing += Appeared;
    }
}

/// <summary>
/// Reaches the lifecycle of pages.
/// </summary>
public static class PageLifecycleExtensions
{
    /// <summary>Gets the lifecycle of a page.</summary>
    public static PageLifecycle Lifecycle(this Page page) => new(page);
}
