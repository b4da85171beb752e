/*
 * Builds the logging page: a PreferenceView with an auto-save switch over App.Preferences.PIDs,
 * then a label and the parameter selector. The selector is given that same view and is refreshed
 * whenever the page refreshes its preferences.
 */
namespace OBDFusion.Pages.Settings;

public sealed partial class LoggingSettingsPage
{
    private readonly PidSelectorViewPreference pidSelector = new();

    public LoggingSettingsPage() => CreateCarScreenContent(App.Preferences);

    private void CreateCarScreenContent(OCTech.Utilities.Settings.Preferences preferences)
    {
        var pids = preferences.PIDs;
        var page = new PreferencePage(Strings.Logging)
        {
            { Strings.Logging, new BooleanPreference("Auto-save log", () => pids.AutoSaveLog, value => pids.AutoSaveLog = value) },
        };
        var view = new PreferenceView(page, null, App.ErrorService);
        // The selector gets the view before Content is set, so it can already reach it on its
        // first refresh.
        pidSelector.PreferenceView = view;
        Content = new ScrollView { Content = new VerticalStackLayout { Children = { view, new Label { Text = "Parameters to log" }, pidSelector } } };
    }

    /// <summary>
    /// Only the selector is refreshed here; the view's own rows are not.
    /// </summary>
    protected override void OnRefreshingPreferences() => pidSelector.RefreshValue();

    private sealed class PidSelectorView : ContentView
    {
        public bool IsInitialized { get; set; }

        public SearchView SearchView { get => Content as SearchView; set => Content = value; }
    }
}
