/*
 * Builds, entirely in code, a page with two labelled switches: one for cloud sync and one for
 * automatic sync. Each switch starts from the state read from ICloudSyncService when the page is
 * constructed. Each toggle calls the matching async setter on that service. Exceptions from those
 * calls are caught inside the handler and passed to IErrorService, because an exception escaping
 * an async event handler cannot be awaited by whoever raised the event.
 */
using OCTech.AppCore.Services;
using OCTech.Utilities.Sync;

namespace OBDFusion.Pages.Settings
{
    /// <summary>
    /// Settings page for cloud synchronisation.
    /// Uses direct UI elements with toggle handlers.
    /// </summary>
    public sealed partial class CloudSettingsPage
    {
        private readonly ICloudSyncService _cloudSyncService;
        private readonly IDialogService _dialogService;
        private readonly IErrorService _errorService;
        private BoolPreference cloudEnabled;
        private BoolPreference autoSyncEnabled;

        private ICloudSyncService cloudSyncService => _cloudSyncService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudSettingsPage"/> class.
        /// </summary>
        /// <param name="cloudSyncService">The cloud sync service.</param>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="errorService">The error service.</param>
        public CloudSettingsPage(ICloudSyncService cloudSyncService, IDialogService dialogService, IErrorService errorService)
        {
            _cloudSyncService = cloudSyncService;
            _dialogService = dialogService;
            _errorService = errorService;

            // The switches read the service state once, here, during construction.
            CreateAndSetContent();
        }

        private void CreateAndSetContent()
        {
            // AutomationId gives UI tests a stable handle on the switch, independent of how the
            // label is displayed.
            var syncEnabledSwitch = new Switch { IsToggled = _cloudSyncService.IsSyncEnabled, AutomationId = "Cloud Sync" };
            syncEnabledSwitch.Toggled += async (s, e) =>
            {
                try
                {
                    // e.Value is the switch's new state and goes straight to the service.
                    await _cloudSyncService.SetSyncEnabledAsync(e.Value);
                }
                catch (Exception ex)
                {
                    // Catching here keeps a failed call from escaping the async lambda, where
                    // nothing could observe it.
                    _errorService.HandleError(ex);
                }
            };

            var autoSyncSwitch = new Switch { IsToggled = _cloudSyncService.IsAutoSyncEnabled, AutomationId = "Automatic Sync" };
            autoSyncSwitch.Toggled += async (s, e) =>
            {
                try
                {
                    await _cloudSyncService.SetAutoSyncEnabledAsync(e.Value);
                }
                catch (Exception ex)
                {
                    _errorService.HandleError(ex);
                }
            };

            // Each row pairs a label with its switch in a horizontal stack. The rows stack
            // vertically, with 16 units of padding and 12 between rows.
            Content = new VerticalStackLayout
            {
                Padding = 16,
                Spacing = 12,
                Children =
                {
                    new HorizontalStackLayout
                    {
                        Spacing = 8,
                        Children = { new Label { Text = "Cloud Sync", VerticalOptions = LayoutOptions.Center }, syncEnabledSwitch }
                    },
                    new HorizontalStackLayout
                    {
                        Spacing = 8,
                        Children = { new Label { Text = "Automatic Sync", VerticalOptions = LayoutOptions.Center }, autoSyncSwitch }
                    }
                }
            };
        }
    }
}
