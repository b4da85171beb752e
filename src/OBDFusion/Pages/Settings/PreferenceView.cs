/*
 * Renders a preference page. The constructor links the page back to this view and then shows it.
 * RefreshPreferences asks the page's view model to reload every preference.
 */
using Microsoft.Maui.Devices;
using OBDFusion.Pages.Common;
using OBDFusion.Resources.Resx;
using OCTech.Abstractions.Serializer;
using OCTech.AppCore;
using OCTech.AppCore.Services;
using OCTech.AppCore.Utilities.Attributes;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Communications.Drivers.BluetoothLE;
using OCTech.Utilities;
using OCTech.Utilities.Settings;
using OCTech.Utilities.Settings.Dashboards;
using OCTech.Utilities.TripManagement;

namespace OBDFusion.Pages.Settings;

public sealed partial class PreferenceView : ContentView
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public PreferenceView(PreferencePage preferencePage, IDialogService dialogService, IErrorService errorService)
    {
        // The back-link is assigned before Show, so the page already points at this view while it
        // is shown. Nested preferences reach their page through PreferenceView.PreferencePage.
        preferencePage.PreferenceView = this;
        Show(preferencePage);
    }

    /// <summary>
    /// Runs through ProcessStatics and awaits RefreshAllPreferences; ViewModel is dereferenced with
    /// the null-forgiving operator.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal void RefreshPreferences()
        => OCTech.AppCore.TaskUtils.ProcessStatics(async () => await PreferencePage.ViewModel!.RefreshAllPreferences());
}
