/*
 * Shows advanced adapter and performance settings and keeps them in step with the stored
 * AdapterSettings. The constructor first builds an AdvancedViewModel seeded from the stored
 * values. It then describes each row to the page builder as a localized key, an optional section
 * header, a getter and a setter on the view model. When the page is activated, a PropertyChanged
 * handler copies each changed view model property back to the matching setting on the context.
 * Values flow from the settings to the view model at construction, and from the view model to the
 * settings on each edit after activation.
 */
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Pages.Common;
using OBDFusion.Pages.Settings;
using OCTech.AppCore.Factories;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Core.Resources;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.OBD2.Communications;
using OCTech.Resources.Constants;

namespace OBDFusion.Pages.Settings
{
    /// <summary>
    /// Builds its whole layout in code through the page builder; unlike the setup pages, it loads
    /// no markup.
    /// </summary>
    public sealed class AdvancedPage : LifecycleContentPage
    {
        /// <summary>
        /// The view model created in the constructor, with its initial values copied from the
        /// stored settings.
        /// </summary>
        private readonly AdvancedViewModel _viewModel;

        /// <summary>
        /// Resolved from the app's service provider on every read rather than cached. App.Services
        /// must already be set, and GetRequiredService throws if AdapterSettings is not registered.
        /// </summary>
        private static AdapterSettings Setting => App.Services!.GetRequiredService<AdapterSettings>();

        /// <summary>
        /// The view model property names differ from the setting names in places: for example,
        /// IsFaultCodesOnConnectVisible is seeded from ShowDtcNotificationOnConnect. The
        /// PropertyChanged handler below uses the same pairs in the other direction, so a renamed
        /// pair must be changed in both places.
        /// </summary>
        public AdvancedPage(IErrorService errorService)
            : base()
        {
            // Create view model
            _viewModel = new AdvancedViewModel(Setting, errorService)
            {
                // Feature toggles
                IsFetchOnConnectSelected = Setting.FetchOnConnect,
                IsGeneratePdfTicketSelected = Setting.GeneratePdfReport,
                IsSaveRecordsSelected = Setting.SaveRecords,
                IsLessMemoryRecordSelected = Setting.UseLessMemory,
                IsFaultCodesOnConnectSelected = Setting.AutoScanDtcOnConnect,
                IsFaultCodesOnConnectVisible = Setting.ShowDtcNotificationOnConnect,
                FaultCodeReadRetries = Setting.DtcReadRetries,
                EcuResponseWaitTime = Setting.EcuResponseWaitTime,
                ElmAdaptiveTiming = Setting.ElmAdaptiveTiming,
                IsAutoPollCacheEnabled = Setting.EcuAutoPollCacheEnabled,
                IsMilMonitorSkippingEnabled = Setting.TripMonitorSkipForMilEnabled
            };
            // Cleared only after the object initializer has copied every stored value in.
            _viewModel.IsLoading = false;

            // Every named row follows one pattern. Key gives the localized label, and Header,
            // where present, opens a new section. Value(null) sets no fixed option value. As reads
            // the bound view model property, and To writes the user's input back to it. The rows
            // named with an r set up string entry views; three of them are numeric entries with
            // their menu items hidden.
            this.Build<AdvancedViewModel>(
                bttt: c => c
                .HasOptions(

    #region Connection Setup


    cuu: l => l
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_SCAN_BT_DEVICES])
                    .Header(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_ADVANCED_HEADER])
                    .Value(null)
                    .As(s => s.BluetoothRetries)
                    .To((s, e) => s.BluetoothRetries = e),


    cyy: l => l
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONECTION_FETCH_CONNECT])
                    .Value(null)
                    .As(s => s.IsFetchOnConnectSelected)
                    .To((s, e) => s.IsFetchOnConnectSelected = e),


    dff: l => l
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONECTION_GENERATE_PDF_REPORT])
                    .Value(null)
                    .As(s => s.IsGeneratePdfTicketSelected)
                    .To((s, e) => s.IsGeneratePdfTicketSelected = e),


    dll: l => l
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_BACKUP_AVAILABLE])
                    .Value(null)
                    .As(s => s.IsSaveRecordsSelected)
                    .To((s, e) => s.IsSaveRecordsSelected = e),


    dsg: l => l
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_MEMORY_MANAGEMENT_USE_LESS_MEMORY])
                    .Value(null)
                    .As(s => s.IsLessMemoryRecordSelected)
                    .To((s, e) => s.IsLessMemoryRecordSelected = e),


    dtr: l => l
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_DTC_SCAN_ON_CONNECT])
                    .Value(null)
                    .As(s => s.IsFaultCodesOnConnectSelected)
                    .To((s, e) => s.IsFaultCodesOnConnectSelected = e),


    ds: l => l
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_DTC_DISPLAY_ON_CONNECT])
                    .Value(null)
                    .As(s => s.IsFaultCodesOnConnectVisible)
                    .To((s, e) => s.IsFaultCodesOnConnectVisible = e),


    dc: l => l
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_DTC_READ_RETRIES])
                    .Value(null)
                    .As(s => s.FaultCodeReadRetries)
                    .To((s, e) => s.FaultCodeReadRetries = e),

                    // Response-timeout tuning
                    wrt: l => l
                    .HelpText(LocalizationKeys.OBDFusionStrings.PageHelps.PAGE_SETTING_OBD2_ECU_RESPONSE_TIMEOUT)
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_ADVANCED_RESPONSE_TIMEOUT])
                    .Value(null)
                    .As(s => s.EcuResponseWaitTime)
                    .To((s, e) => s.EcuResponseWaitTime = e),
                    wrud: l => l
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_ADAPTER_CONNECTION_ELM_ADAPTIVE_TIMING])
                    .Value(null)
                    .As(s => s.ElmAdaptiveTiming)
                    .To((s, e) => s.ElmAdaptiveTiming = e),

    #endregion Connection Setup


    #region Performance

        wr: l => l
            .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_ADVANCED_PAGE_SECTION_PERFORMANCE])
            .Header(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_ADVANCED_PAGE_SECTION_PERFORMANCE])
            .Value(null)
            .As(s => s.IsBretCheckboxEnabled)
            .To((s, e) => s.IsBretCheckboxEnabled = e),

            dz: l => l
                .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_ECU_AUTO_POLL_CACHE_ENABLED])
                .Value(null)
                .As(s => s.IsAutoPollCacheEnabled)
                .To((s, e) => s.IsAutoPollCacheEnabled = e),
            drr: l => l
                .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_TRIP_MONITOR_SKIP_FOR_MIL])
                .Value(null)
                .As(s => s.IsMilMonitorSkippingEnabled)
                .To((s, e) => s.IsMilMonitorSkippingEnabled = e)),

    #endregion Performance

                // Views
                // DataView for Bluetooth availability scan retries
                rud: t => t.As<string>()
                        // Set properties for the dialog view model
                        .IsScrollableTextEntry(),
                //Entry for Bluetooth availability scan retries
                ruu: t => t.As<string>()
                        // Set properties for the dialog view model
                        .IsNumeric()
                        .IsShowingMenuItems(false),
                rtr: t => t.As<string>()
                        // Set properties for the dialog view model
                        .IsNumeric()
                        .IsShowingMenuItems(false),
                ruur: t => t.As<string>()
                        // Set properties for the dialog view model
                        .IsNumeric()
                        .IsShowingMenuItems(false),


    #region Initialization
                
                bttv: e => e

                // Handle view model events

                .OnActivated(async (page, viewModel, context) =>
                {
                    // The subscription is made only when OnActivated runs, so edits become setting
                    // writes only from activation onward.
                    viewModel.PropertyChanged += (s1, e1) =>
                    {
                        // Dispatches on the property name. Names not listed, such as IsLoading,
                        // are ignored, so a new setting needs a case here as well as a row above.
                        switch (e1.PropertyName)
                        {
                            // BluetoothRetries has no counterpart in the constructor's
                            // initializer; this case is where its edits reach the settings.
                            case nameof(viewModel.BluetoothRetries):
                                context.Setting.BluetoothRetries = viewModel.BluetoothRetries;
                                break;
                            // The view model's IsBretCheckboxEnabled is stored under the setting
                            // PerformanceCheckboxEnabled.
                            case nameof(viewModel.IsBretCheckboxEnabled):
                                context.Setting.PerformanceCheckboxEnabled = viewModel.IsBretCheckboxEnabled;
                                break;
                            case nameof(viewModel.IsFetchOnConnectSelected):
                                context.Setting.FetchOnConnect = viewModel.IsFetchOnConnectSelected;
                                break;
                            case nameof(viewModel.IsGeneratePdfTicketSelected):
                                context.Setting.GeneratePdfReport = viewModel.IsGeneratePdfTicketSelected;
                                break;
                            case nameof(viewModel.IsSaveRecordsSelected):
                                context.Setting.SaveRecords = viewModel.IsSaveRecordsSelected;
                                break;
                            case nameof(viewModel.IsLessMemoryRecordSelected):
                                context.Setting.UseLessMemory = viewModel.IsLessMemoryRecordSelected;
                                break;
                            case nameof(viewModel.IsFaultCodesOnConnectSelected):
                                context.Setting.AutoScanDtcOnConnect = viewModel.IsFaultCodesOnConnectSelected;
                                break;
                            // Visibility on the view model maps to ShowDtcNotificationOnConnect on
                            // the settings, not to a property with a matching name.
                            case nameof(viewModel.IsFaultCodesOnConnectVisible):
                                context.Setting.ShowDtcNotificationOnConnect = viewModel.IsFaultCodesOnConnectVisible;
                                break;
                            // The retry count is copied as is, with no range check here.
                            case nameof(viewModel.FaultCodeReadRetries):
                                context.Setting.DtcReadRetries = viewModel.FaultCodeReadRetries;
                                break;
                            case nameof(viewModel.EcuResponseWaitTime):
                                context.Setting.EcuResponseWaitTime = viewModel.EcuResponseWaitTime;
                                break;
                            case nameof(viewModel.ElmAdaptiveTiming):
                                context.Setting.ElmAdaptiveTiming = viewModel.ElmAdaptiveTiming;
                                break;
                            case nameof(viewModel.IsAutoPollCacheEnabled):
                                context.Setting.EcuAutoPollCacheEnabled = viewModel.IsAutoPollCacheEnabled;
                                break;
                            case nameof(viewModel.IsMilMonitorSkippingEnabled):
                                context.Setting.TripMonitorSkipForMilEnabled = viewModel.IsMilMonitorSkippingEnabled;
                                break;
                        }
                    };
                })
                );
        }
        #endregion Initialization

        /// <summary>
        /// Exposes a list of text lines as a single multi-line value.
        /// </summary>
        private sealed class MultilineList
        {
            /// <summary>
            /// Holds the caller's own list instance rather than a copy, so writes through Value
            /// change the list the caller sees.
            /// </summary>
            private readonly List<string> _lines;

            internal MultilineList(List<string> lines)
            {
                _lines = lines;
            }

            /// <summary>
            /// Write-only. Reading the lines back goes through the list itself.
            /// </summary>
            internal string Value
            {
                set
                {
                    // Cleared first, so each write replaces the previous lines instead of
                    // appending to them.
                    _lines.Clear();
                    // Null or empty input leaves the list empty rather than holding one empty
                    // line.
                    if (string.IsNullOrEmpty(value))
                        return;

                    // Splits on both CRLF and LF. StringSplitOptions.None keeps blank lines, so
                    // "a\r\nb\n\nc" gives "a", "b", "", "c". A lone carriage return is not treated
                    // as a break.
                    _lines.AddRange(value.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None));
                }
            }
        }
    }
}
