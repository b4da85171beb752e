/*
 * Small helpers: a display name for an alert category, and a wrapper that runs work once when a
 * page first appears.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Utilities.Settings;

namespace OCTech.Utilities.Extensions;

public static class SettingsExtensions
{
    public static string GetFriendlyName(this AlertsCategory category) => $"{category} alerts";

    public static PageLifecycle Lifecycle(this Page page) => new(page);
}

public sealed class PageLifecycle(Page page)
{
    public void OnFirstAppear(Func<Task> work)
    {
        async void Appeared(object? sender, EventArgs e)
        {
            // Unsubscribes before awaiting, so later Appearing events never rerun the work.
            page.Appearing -= Appeared;
            try
            {
                await work();
            }
            catch (Exception ex)
            {
                // The handler is async void, so exceptions are caught here and passed to the
                // registered IErrorService instead of escaping.
                await IPlatformApplication.Current!.Services.GetRequiredService<IErrorService>().HandleErrorAsync(ex);
            }
        }

        page.Appearing += Appeared;
    }
}
