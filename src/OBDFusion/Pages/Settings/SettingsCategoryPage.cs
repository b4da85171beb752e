/*
 * Builds one button per entry in the table, keyed by the page's runtime type. PreferencesPage and
 * AppearancePage each get their own list, and any other type gets none. Titles are functions
 * evaluated when the page is built, so they follow the current UI language, and a null title
 * leaves its entry out. A click creates the target page through the app's service provider and
 * pushes it.
 */
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Pages.Settings.Alerts;
using OBDFusion.Pages.Settings.Appearance;
using OBDFusion.Pages.Settings.CarScreen;
using OBDFusion.Pages.Settings.Extras;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Utilities.Sync;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// A page of settings categories: a button per category page, which it opens.
/// </summary>
public class SettingsCategoryPage : ContentPage
{
    /// <summary>
    /// The car screen entry's title is null unless the car screen service reports support, so that
    /// entry is hidden otherwise.
    /// </summary>
    static readonly Dictionary<Type, (Func<string?> Title, Type Page)[]> Categories = new()
    {
        [typeof(PreferencesPage)] =
        [
            (() => Strings.General, typeof(GeneralPage)), (() => Strings.Units, typeof(UnitsPage)), (() => "Communications", typeof(CommunicationsPage)), (() => Strings.Logging, typeof(LoggingSettingsPage)),
            (() => Strings.Speech, typeof(SpeechPage)), (() => Strings.CloudSync, typeof(CloudSettingsPage)), (() => Strings.ResourceStrings.Appearance_Settings, typeof(AppearancePage)),
            (() => Strings.Alerts, typeof(AlertsPage)), (() => App.Services!.GetRequiredService<ICarScreenService>() is { IsSupported: true } c ? c.Name : null, typeof(CarScreenPage)), (() => Strings.Extras, typeof(ExtrasCategoriesPage)), (() => Strings.Advanced, typeof(AdvancedPage)),
            (() => Strings.Protocol, typeof(AboutPage)), (() => Strings.Help, typeof(HelpPage)),
        ],
        [typeof(AppearancePage)] = [(() => "Layout", typeof(LayoutAppearancePage)), (() => "Navigation", typeof(NavigationAppearancePage))],
    };

    public SettingsCategoryPage()
    {
        // Only the top-level PreferencesPage gets a title here; subpages get theirs from the
        // button that opened them.
        Title = GetType() == typeof(PreferencesPage) ? Strings.Settings : null;
        var buttons = new VerticalStackLayout { Padding = 16, Spacing = 8 };
        foreach (var (title, pageType) in Categories.GetValueOrDefault(GetType(), []))
        {
            if (title() is not { } text)
            {
                continue;
            }

            var button = new Button { Text = text };
            button.Clicked += async (_, _) =>
            {
                // ActivatorUtilities fills the constructor parameters from services, so each page
                // type needs a constructor it can satisfy.
                var page = (Page)ActivatorUtilities.CreateInstance(App.Services!, pageType);
                // Keeps a title the page set itself and otherwise falls back to the button text.
                page.Title ??= button.Text;
                await Navigation.PushAsync(page);
            };
            buttons.Add(button);
        }

        Content = new ScrollView { Content = buttons };
    }

    public SettingsCategoryPage(INavigationService navigationService, IErrorService errorService)
        : this()
    {
    }

    public SettingsCategoryPage(INavigationService navigationService, ICloudSyncService cloudSyncService, ICarScreenService carScreenService, IErrorService errorService)
        : this()
    {
    }

    /// <summary>
    /// Resolved from the service provider on every read.
    /// </summary>
    protected static AdapterSettings Setting => App.Services!.GetRequiredService<AdapterSettings>();

    /// <summary>
    /// Sets the title and icon in one tuple assignment.
    /// </summary>
    protected void Compress(string title, string icon) => (Title, IconImageSource) = (title, icon);
}
