/*
 * Handles the fast-polling toggle by queuing a Configure call through TaskUtils.AddItem, so the
 * new value is applied when the queued item runs rather than inline.
 */
using OBDFusion.Resources.Resx;
using OCTech.AppCore;
using OCTech.AppCore.Services;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;
using OCTech.OBD2.Communications.Drivers.WiFi;
using OCTech.OBD2.CommunicationStrategies;

namespace OBDFusion.Pages.Settings;

public sealed partial class CommunicationsPage : PreferenceContentPage
{
    private void BeginConfigureFastPolling(bool enabled) => TaskUtils.AddItem(() => Configure(useFastPolling, enabled));
}
