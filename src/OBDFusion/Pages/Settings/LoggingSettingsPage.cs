using OBDFusion.Resources.Resx;
using WelmeBex.AppCore;
using WelmeBex.AppCore.Services;
using WelmeBex.Maui;
using WelmeBex.OBD2;
using WelmeBex.OBD2.PIDs;
using WelmeBex.Utilities;
using WelmeBex.Utilities.Logging;
using WelmeBex.Utilities.Logging.Csv;
using Syncfusion.Maui.ListView;
using CsvLogFileSettings = WelmeBex.Utilities.Logging.Csv.CsvLogFileSettings;

namespace OBDFusion.Pages.Settings;

public sealed partial class LoggingSettingsPage : PreferenceContentPage
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void PreferencesCarScreenIsConnectedChanged() => CreateCarScreenContent(App.Preferences);

    private sealed class PidSelectorViewPreference : ViewPreference
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateDetails()
            => WelmeBex.AppCore.TaskUtils.SafeRun(() => PreferenceView.PreferencePage.IsAutoSaveLogRequired = true);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected sealed override void RefreshValueCore()
        {
            if(View.IsInitialized)
                return;
            TaskUtils.AddItem(async () =>
            {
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
                View.IsInitialized = true;
            });
        }
    }
}
