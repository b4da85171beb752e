/*
 * Holds two parts of the logging settings page. A car-screen handler rebuilds the car-screen
 * content from App.Preferences. A nested preference hosts the PID selector. The selector's setup
 * is queued: the page's view model first initialises its PID database view model, then a search
 * view over the logged PIDs is attached, and the selector is marked initialised.
 */
using OBDFusion.Resources.Resx;
using OCTech.AppCore;
using OCTech.AppCore.Services;
using OCTech.Maui;
using OCTech.OBD2;
using OCTech.OBD2.PIDs;
using OCTech.Utilities;
using OCTech.Utilities.Logging;
using OCTech.Utilities.Logging.Csv;
using Syncfusion.Maui.ListView;

namespace OBDFusion.Pages.Settings;

public sealed partial class LoggingSettingsPage : PreferenceContentPage
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void PreferencesCarScreenIsConnectedChanged() => CreateCarScreenContent(App.Preferences);

    private sealed class PidSelectorViewPreference : ViewPreference<PidSelectorView>
    {
        /// <summary>
        /// Marks the owning preference page as needing its log auto-saved; the assignment runs
        /// inside SafeRun.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateDetails()
            => OCTech.AppCore.TaskUtils.SafeRun(() => PreferenceView.PreferencePage.IsAutoSaveLogRequired = true);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected sealed override void RefreshValueCore()
        {
            // Once the queued work has set IsInitialized, later refreshes return here, so the
            // search view is built once per selector.
            if(View.IsInitialized)
                return;
            TaskUtils.AddItem(async () =>
            {
                // The PID database view model must be ready before the search view is bound to the
                // logged PIDs. ViewModel is dereferenced with the null-forgiving operator.
                await PreferenceView.PreferencePage.ViewModel!.InitializePIDDatabaseViewModel();

                var searchView = new SearchView
                {
                    SearchBehavior = SearchBehavior.InPlace,
                    ViewMode = Syncfusion.Maui.Core.SfViewMode.Inline,
                    ShowClose = false,
                    ShowClearButton = true,
                    Placeholder = Strings.PID_NoSearchResultsFound,
                    ShowPattern = false,
                    BackgroundColor = Color.FromArgb("#FFFFFF"),
                    DataSource = App.Preferences!.PIDs.LoggedPIDs,
                    TextBoxHeight = 32,
                    TextBoxFontSize = 12,
                    TextBoxCornerRadius = 16
                };
                View.SearchView = searchView;
                // The flag is set only after SearchView is assigned, so it marks a selector that
                // is fully set up.
                View.IsInitialized = true;
            });
        }
    }
}
