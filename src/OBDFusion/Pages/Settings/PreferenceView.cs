using Microsoft.Maui.Devices;
using OBDFusion.Pages.Common;
using OBDFusion.Resources.Resx;
using WelmeBex.Abstractions.Serializer;
using WelmeBex.AppCore;
using WelmeBex.AppCore.Services;
using WelmeBex.AppCore.Utilities.Attributes;
using WelmeBex.OBD2.Communications;
using WelmeBex.OBD2.Communications.Drivers.BluetoothLE;
using WelmeBex.Utilities;
using WelmeBex.Utilities.Settings;
using WelmeBex.Utilities.Settings.Dashboards;
using WelmeBex.Utilities.TripManagement;

namespace OBDFusion.Pages.Settings;

public sealed partial class PreferenceView : ContentView
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public PreferenceView(PreferencePage preferencePage, IDialogService dialogService, IErrorService errorService)
    {
        preferencePage.PreferenceView = this;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void RefreshPreferences()
        => WelmeBex.AppCore.TaskUtils.ProcessStatics(async () => await PreferencePage.ViewModel!.RefreshAllPreferences());
}
