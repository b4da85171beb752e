/*
 * Collects small UI helpers that run work on the main thread, restore the navigation bar color of
 * a page's root navigation page, and apply a language preference to the resource locale.
 */
using OCTech.Utilities.Settings;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Storage;
using Microsoft.Extensions.DependencyInjection;

namespace OBDFusion.Services;

internal static partial class UIHelper
{
    internal static void BeginInvokeOnMainThread(Action action) => MainThread.BeginInvokeOnMainThread(action);

    internal static void RestoreNavigationBarColor(Page page, INavigationBarColor appColors)
    {
        BeginInvokeOnMainThread(() =>
        {
            // Uses the stack's first page when it is a NavigationPage, otherwise a new empty one,
            // so the restore always has a target.
            NavigationBarColor navigationColor = new NavigationBarColor
            {
                BarBackgroundColor = appColors.NavigationBarBackgroundColor,
                NavigationPage = page.Navigation.NavigationStack.FirstOrDefault() as NavigationPage ?? new NavigationPage(),
            };

            navigationColor.RestoreNavigationBarColor();
        });
    }

    internal static void SetLanguage(GeneralPreferences? preferences = null)
    {
        // Set to current culture (only if different from CurrentCulture already)
        if (preferences == null || Thread.CurrentThread.CurrentCulture == preferences.Culture)
        {
            return;
        }

        // Only the resource locale's culture is set here; the thread's culture is left unchanged.
        OCTech.Resources.Locale.InvariantCulture = preferences.Culture!;
    }

    private sealed partial class NavigationBarColor : INavigationBarColor
    {
        internal Color? BarBackgroundColor { get; init; }

        internal NavigationPage? NavigationPage { get; set; }
    }
}
