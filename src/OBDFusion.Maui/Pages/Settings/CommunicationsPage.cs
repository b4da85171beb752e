using OBDFusion.Resources.Resx;
using WelmeBex.AppCore.Services;
using WelmeBex.OBD2.Communications;
using WelmeBex.OBD2.Communications.Drivers.BluetoothLE;
using WelmeBex.OBD2.Communications.Drivers.WiFi;
using WelmeBex.OBD2.CommunicationStrategies;

namespace OBDFusion.Pages.Settings;

public sealed partial class CommunicationsPage : PreferenceContentPage
{
    private void BeginConfigureFastPolling(bool c) => TaskUtils.AddItem(() => Configure(useFastPolling, c));
}
