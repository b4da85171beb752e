/*
 * Binds the alerts configuration view model and fills in default warning and alarm trigger values
 * when an item with no warning trigger is switched on, choosing them by keywords in its PID name.
 * Handlers are attached per item in the constructor, before InitializeComponent, so only items
 * already in Items at construction get them. The page title comes from the category's friendly
 * name.
 */
using OCTech.Mvvm.ViewModels.Settings.Alerts;
using OCTech.Utilities.Extensions;

namespace OBDFusion.Pages.Settings.Alerts;

public partial class AlertsConfigurationPage : ContentPage
{
    public AlertsConfigurationPage(AlertsConfigurationViewModel viewModel)
    {
        BindingContext = viewModel;

        foreach (var item in viewModel.Items)
        {
            item.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(PIDAlertConfigurationItem.Enabled))
                {
                    if (item.Enabled)
                    {
                        // Defaults apply only when the warning value is empty, so thresholds the
                        // user already entered are kept. The alarm value is overwritten along with
                        // it whatever it held, and switching an item off changes nothing.
                        if (string.IsNullOrEmpty(item.WarningTriggerValue))
                        {
                            // Checks run in order and the first match wins, compared in lower
                            // case: a PID containing both "egt" and "temp" gets 780/820, never
                            // 105/110. A PID that matches none of the branches keeps its empty
                            // triggers.
                            if (item.PID.ToLower().Contains("egt"))
                            {
                                item.WarningTriggerValue = "780";
                                item.AlarmTriggerValue = "820";
                            }
                            else if (item.PID.ToLower().Contains("iat"))
                            {
                                item.WarningTriggerValue = "70";
                                item.AlarmTriggerValue = "90";
                            }
                            else if (item.PID.ToLower().Contains("ltft"))
                            {
                                item.WarningTriggerValue = "10";
                                item.AlarmTriggerValue = "20";
                            }
                            else if (item.PID.ToLower().Contains("load"))
                            {
                                item.WarningTriggerValue = "70";
                                item.AlarmTriggerValue = "90";
                            }
                            else if (item.PID.ToLower().Contains("temp"))
                            {
                                item.WarningTriggerValue = "105";
                                item.AlarmTriggerValue = "110";
                            }
                            else if (item.PID.ToLower().Contains("pressure"))
                            {
                                item.WarningTriggerValue = "120";
                                item.AlarmTriggerValue = "150";
                            }
                            else if (item.PID.ToLower().Contains("rpm"))
                            {
                                item.WarningTriggerValue = "3000";
                                item.AlarmTriggerValue = "3500";
                            }
                            else if (item.PID.ToLower().Contains("boost"))
                            {
                                item.WarningTriggerValue = "28";
                                item.AlarmTriggerValue = "32";
                            }
                            else if (item.PID.ToLower().Contains("vacuum"))
                            {
                                // Vacuum thresholds are negative, and here the alarm value is
                                // below the warning value rather than above it.
                                item.WarningTriggerValue = "-25";
                                item.AlarmTriggerValue = "-28";
                            }
                            else if (item.PID.Contains("L/100km"))
                            {
                                item.WarningTriggerValue = "15";
                                item.AlarmTriggerValue = "20";
                            }
                            else if (item.PID.Contains("L/h"))
                            {
                                item.WarningTriggerValue = "30";
                                item.AlarmTriggerValue = "40";
                            }
                        }
                    }
                }
            };
        }
        
        Title = viewModel.AlertsCategory.GetFriendlyName();
		
        InitializeComponent();
    }
}
