/*
 * On activation in edit mode, opens the name editor for the dashboard whose Id matches
 * CurrentDashboardId, or shows an error flyout if none matches. Outside edit mode, it switches to
 * that dashboard.
 */
using OBDFusion.Pages.Common;
using OCTech.AppCore.Factories;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Core.Resources;
using OCTech.Mvvm.ViewModels.Dashboards;
using OCTech.Mvvm.ViewModels.Setup;
using OCTech.OBD2.Security;
using OCTech.Resources.Constants;
using OCTech.Resources.Delegates;

namespace OBDFusion.Pages.Setup
{
    public sealed class SetupAssistantDashboardPage : NextSequencerContentPage
    {
        #region Component Definition

        private void InitializeComponent()
        {
            this.LoadFromXaml(typeof(SetupAssistantDashboardPage));

            // Use the MvvmPageFactory builder pattern to configure the page
            this.Build<DashboardsViewModel>(
                // Configuration
                bttu: config => config
                    // Set localized options and current configuration values
                    .UsesMeasurementSystem(DefaultBindings.Current.MeasurementSystem),

                // Page events
                bttv: events => events
                    .OnActivated(async (page, viewModel, context) =>
                    {
                        if (context.IsEditDashboardMode)
                        {
                            var currentDashboard = context.CustomDashboards.FirstOrDefault(d => d.Id == context.CurrentDashboardId);
                            if (currentDashboard != null)
                            {
                                viewModel.EditDashboardNameCommand!.Execute(currentDashboard);
                            }
                            else
                            {
                                await context.DialogService.ShowFlyoutFrameAsync(
                                    (LocalizationKeys.OBDFusionStrings.PAGE_TITLE_ERROR, LocalizationKeys.OBDFusionStrings.ERROR_ASYNC_LOAD_TITLE),
                                    (LocalizationKeys.OBDFusionStrings.Messages.MSG_EDIT_DASHBOARD_CONFIGURING_FAILED, LocalizationKeys.OBDFusionStrings.Messages.MSG_EDIT_DASHBOARD_CONFIGURING_FAILED_MSG),
                                    LocalizationKeys.OBDFusionStrings.KEY_ALERT_OK);
                            }
                        }
                        else
                        {
                            await viewModel.SwitchDashboardCommand!.ExecuteAsync(context.CurrentDashboardId);
                        }
                    })
            );
        }
        #endregion Component Definition
    }
}
