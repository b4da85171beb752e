/*
 * Builds a settings page where the user picks the OBD2 protocol from a fixed list. Each option
 * pairs an ELM327-style "AT SP" command string, used as its key, with a display name. Picking one
 * stores the chosen entry in the view model's SelectedProtocol and passes that entry's key to
 * Setting.Obd2SetProtocol. OnSelection reports the current choice as a map from the
 * SelectedProtocol property name to its value.
 */
using OBDFusion.Pages.Settings;
using OCTech.AppCore.Factories;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.OBD2.Communications;
using OCTech.Resources.Constants;

namespace OBDFusion.Pages.Settings
{
    public sealed class AboutPage : SettingsCategoryPage
    {
        public AboutPage(OCTech.AppCore.Services.INavigationService navigationService, OCTech.AppCore.Services.IErrorService errorService)
            : base()
        {
            // The order of the Key calls fixes the order of the options, with automatic detection
            // ("AT SP 0") first. The key strings are the exact values handed to Obd2SetProtocol,
            // so editing one changes what gets stored, not just what is shown.
            this.Build<AdvancedViewModel>(
                bt: c => c.HasOptions(
                        s => s
                            .Header(LocalizationKeys.OBDFusionStrings.KEY_OBD2_PROTOCOL_LIST_ALL, "Available OBD2 Protocols")
                            .Header(LocalizationKeys.OBDFusionStrings.KEY_OBD2_PROTOCOL, "Current OBD2 Protocol")
                            .Key("AT SP 0", "Automatic Detection")
                            .Key("AT SP 1", "SAE J1850 PWM")
                            .Key("AT SP 2", "SAE J1850 VPW")
                            .Key("AT SP 3", "ISO 9141-2")
                            .Key("AT SP 4", "ISO 14230-4 (KWP 5BAUD)")
                            .Key("AT SP 5", "ISO 14230-4 (KWP FAST)")
                            .Key("AT SP 6", "ISO 15765-4 (CAN 11/500)")
                            .Key("AT SP 7", "ISO 15765-4 (CAN 29/500)")
                            .Key("AT SP 8", "ISO 15765-4 (CAN 11/250)")
                            .Key("AT SP 9", "ISO 15765-4 (CAN 29/250)")
                            .Key("AT SP A", "SAE J1939 (CAN 29/250.4k)")
                            .OnSelection(x => new()
                            {
                                [nameof(x.SelectedProtocol)] = x.SelectedProtocol
                            })
                            .To((s, e) =>
                            {
                                // Set view model properties
                                s.SelectedProtocol = e;

                                // Set setting values
                                Setting.Obd2SetProtocol(e.Key);
                            })
                    ));
        }
    }
}
