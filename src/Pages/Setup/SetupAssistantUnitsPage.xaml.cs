/*
 * Setup step for choosing metric or imperial units. Each choice binds to IsMetric or IsImperial,
 * takes its DeviceLocale name as its value, and is followed by a measurements header row.
 */
using Microsoft.Extensions.DependencyInjection;
using OBDFusion.Pages.Common;
using OCTech.AppCore.Factories;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Core.Resources;
using OCTech.Mvvm.ViewModels;
using OCTech.Mvvm.ViewModels.Setup;
using OCTech.Resources.Constants;
using OCTech.Resources.Delegates;

namespace OBDFusion.Pages.Setup
{
    public sealed partial class SetupAssistantUnitsPage : NextSequencerContentPage
    {
        /// <summary>
        /// Resolves the view model from App.Services; it must be a NextSequencerViewModel for the
        /// cast in the other constructor to succeed.
        /// </summary>
        public SetupAssistantUnitsPage()
            : this(App.Services!.GetRequiredService<IOnboardingUnitsViewModel>())
        {
        }

        public SetupAssistantUnitsPage(IOnboardingUnitsViewModel viewModel)
            : base((NextSequencerViewModel)viewModel, App.ErrorService!, false) => InitializeComponent();

        #region Component Definition

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(SetupAssistantUnitsPage));

            // Use the MvvmPageFactory builder pattern to configure the page
            this.Build<SetupAssistantMeasurementViewModel>(
                bttt: p => p
                .LocalizedTitle(LocalizationKeys.OBDFusionStrings.PAGE_TITLE_MEASUREMENTS),

                // Configuration
                bttu: c => c
                    // Set localized options and current configuration values
                    .HasOptions(

                    // Measurement System
                    cttt: o => o,
                        
                    cutt: o => o
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_SETUP_ASSISTANT_MEASUREMENT_SYSTEM_METRIC])
                    .Value(DeviceLocale.Metric.ToString())
                    .As(s => s.IsMetric)
                    .To((s, e) => s.IsMetric = e),
                        
                    cuut: o => o
                    .Key(DefaultBindings.Current.Language[LocalizationKeys.OBDFusionStrings.KEY_SETUP_ASSISTANT_MEASUREMENT_SYSTEM_IMPERIAL])
                    .Value(DeviceLocale.Imperial.ToString())
                    .As(s => s.IsImperial)
                    .To((s, e) => s.IsImperial = e),

                    // Measurements header
                    cuuu: length => length
                    .Key(LocalizationKeys.OBDFusionStrings.PAGE_TITLE_MEASUREMENTS)
                    .IsHeader()
                )
            );
        }
        #endregion Component Definition
    }
}
