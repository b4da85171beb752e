/*
 * Base page for settings screens. SetContent wraps a PreferenceView for the given preference page
 * in a ScrollView. Each time the page appears, the page asks that view to refresh its preferences
 * and then calls the OnRefreshingPreferences hook.
 */
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Pages.Common;
using OCTech.AppCore.Services;

namespace OBDFusion.Pages.Settings;

public abstract class PreferenceContentPage : LifecycleContentPage
{
    /// <summary>Shows the preferences of a page.</summary>
    protected void SetContent(PreferencePage preferencePage) =>
        Content = new ScrollView
        {
            Content = new PreferenceView(preferencePage, App.Services!.GetService<IDialogService>(), App.ErrorService),
        };

    /// <inheritdoc />
    protected override void OnAppearing()
    {
        base.OnAppearing();
        ((Content as ScrollView)?.Content as PreferenceView)?.RefreshPreferences();
        // The hook runs even when the content is not a ScrollView holding a PreferenceView,
        // because the null-conditional chain skips only the refresh.
        OnRefreshingPreferences();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected virtual void OnRefreshingPreferences()
    {
    }
}
