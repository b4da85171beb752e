using CommunityToolkit.Maui.Extensions;

using OBDFusion.Components;
using OBDFusion.Pages.Common;
using OBDFusion.Resources.Strings;

using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.Units;
using OCTech.Utilities;
using OCTech.Utilities.Conversions;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings;

public sealed class UnitsPage : ContentPage
{
    private readonly ScanTool scanTool;
    private readonly OCTech.Utilities.Settings.Preferences preferences;
    private readonly OCTech.Utilities.Services.IFilePathService filePathService;

    public UnitsPage
        (ScanTool scantool,
        IPIDMonitor pidMonitor,
        OCTech.Utilities.Settings.Preferences preferences,
        IErrorService errorService,
        IDialogService dialogService,
        IMainThreadService mainThreadService,
        OCTech.Utilities.Services.IFilePathService filePathService)
    {   
        scanTool = scantool;
        this.preferences = preferences;
        this.filePathService = filePathService;
        CanChangeUnits = !scanTool.IsConnected && !pidMonitor.IsMonitoring;
        scanTool.OnConnectionStateChanged += (_, _) => CanChangeUnits = !scanTool.IsConnected;
        pidMonitor.IsMonitoringChanged += (_, _) => CanChangeUnits = !pidMonitor.IsMonitoring;
    }

    private bool CanChangeUnits { set => IsEnabled = value; }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity")]
    private void notifyUnitsChanged() =>
        Device.BeginInvokeOnMainThread(() =>
        {
            BindingContext = null;
            BindingContext = this;
        });

    protected sealed override void OnAppearing() { base.OnAppearing(); }
    protected sealed override void OnDisappearing() { base.OnDisappearing(); _ = preferences.To(filePathService.CreatePreferencesFilePath()); }

    private void UnitPreference_BeforeDisplayingSelectorPage(object sender, EventArgs e) => CanChangeUnits = true;
    private void UnitPreference_AfterDisplayingSelectorPage(object sender, EventArgs e)
    {
        _ = scanTool.Preferences.To(filePathService.CreatePreferencesFilePath());
        CanChangeUnits = false;
    }

    private sealed class UnitListPreference : ListPreference<Unit>
    {
        private static void Set(UnitSystem newUnitSystem, UnitGroup unitGroup, Unit newUnit, Action callback)
        {
            if (newUnit == newUnitSystem[unitGroup]) { return; }

            newUnitSystem.SetUnit(unitGroup, newUnit);
            callback?.Invoke();
        }
    }
}
