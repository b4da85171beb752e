/*
 * Builds a settings page for choosing either one unit per category or a whole unit system. Every
 * choice is written into the scan tool's live UnitSystem and stored in preferences. Editing is
 * enabled only while the scan tool is disconnected and the PID monitor is idle. OnAppearing
 * subscribes to both of those state changes and OnDisappearing unsubscribes and writes preferences
 * to file. Changes to IsEnabled reach every list's IsSelectionEnabled through a PropertyChanged
 * handler and show or hide a notice label.
 */
using CommunityToolkit.Maui.Extensions;

using OBDFusion.Components;
using OBDFusion.Pages.Common;
using OBDFusion.Resources.Strings;

using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.OBD2.Services;
using OCTech.OBD2.Units;
using OCTech.Utilities;
using OCTech.Utilities.Conversions;
using OCTech.Utilities.Settings;
using UnitGroup = OCTech.OBD2.Units.UnitCategory;

namespace OBDFusion.Pages.Settings;

public sealed class UnitsPage : ContentPage
{
    private readonly ScanTool scanTool;
    private readonly IPIDMonitor pidMonitor;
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
        this.pidMonitor = pidMonitor;
        this.preferences = preferences;
        this.filePathService = filePathService;
        // IsEnabled is computed here before any list exists and before the PropertyChanged handler
        // is attached, so the notification raised at the end of the constructor is what pushes
        // this state into the lists.
        UpdateCanChangeUnits(this, EventArgs.Empty);
        Title = Strings.Units;
        var unitSystem = scanTool.UnitSystemProvider.UnitSystem;
        // One list per unit category, each reading its current value from the live unit system and
        // saving through SaveUnit only when the chosen unit differs.
        var units = OCTech.Utilities.Settings.Preferences.UnitCategories.Select(group => new UnitListPreference(unitSystem, group, unit => SaveUnit(group, unit))).ToArray();
        var systems = new[] { UnitSystem.Metric, UnitSystem.Imperial };
        // Choices and stored values are both system names; the getter falls back to the metric
        // name when no UnitSystem preference is saved.
        var system = new ListPreference<string>("Unit system", [.. systems.Select(s => s.Name)], [.. systems.Select(s => s.Name)],
            () => preferences.Get("UnitSystem", UnitSystem.Metric.Name), name =>
            {
                preferences.Set("UnitSystem", name);
                var chosen = systems.First(s => s.Name == name);
                // Applies the chosen system's unit for every category; Set skips categories
                // already on that unit, so only changed ones are saved and rebound.
                foreach (var group in OCTech.Utilities.Settings.Preferences.UnitCategories)
                    UnitListPreference.Set(unitSystem, group, chosen[group]!, () => SaveUnit(group, chosen[group]!));
                // The category lists are refreshed because their units were changed directly
                // rather than through the lists, so they would otherwise show stale selections.
                units.ToList().ForEach(unit => unit.RefreshValue());
            });
        var disabled = new Label { Text = "Disconnect to change the units." };
        // The notice is visible only while the page is disabled, through the inverted binding to
        // IsEnabled.
        disabled.SetBinding(IsVisibleProperty, new Binding(nameof(IsEnabled), source: this, converter: new InvertedBoolConverter()));
        PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(IsEnabled))
                Array.ForEach<ListPreference>([system, .. units], preference => preference.IsSelectionEnabled = IsEnabled);
        };
        Content = new ScrollView { Content = new VerticalStackLayout { Children = { disabled, new PreferenceView(new PreferencePage(Title) { { Title, [system, .. units] } }, dialogService, errorService) } } };
        // Raising IsEnabled once runs the handler above, so the lists start with the enabled state
        // computed before they were created.
        OnPropertyChanged(nameof(IsEnabled));
    }

    private void SaveUnit(UnitGroup group, Unit unit)
    {
        // The key is "Unit." followed by the category name and the value is the unit's symbol.
        preferences.Set("Unit." + group, unit.Symbol);
        // Assigning the provider's own unit system back to it re-runs its setter after the unit
        // change.
        if (scanTool.UnitSystemProvider is UnitSystemProvider provider)
            provider.UnitSystem = provider.UnitSystem;

        notifyUnitsChanged();
    }


    private bool CanChangeUnits { set => IsEnabled = value; }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Maintainability", "CA1502:Avoid excessive complexity")]
    private void notifyUnitsChanged() =>
        Device.BeginInvokeOnMainThread(() =>
        {
            BindingContext = null;
            BindingContext = this;
        });

    protected sealed override void OnAppearing()
    {
        base.OnAppearing();
        // Editability is recomputed because connection or monitoring may have changed while the
        // page was hidden; the subscriptions then keep it current.
        UpdateCanChangeUnits(this, EventArgs.Empty);
        scanTool.OnConnectionStateChanged += UpdateCanChangeUnits;
        pidMonitor.IsMonitoringChanged += UpdateCanChangeUnits;
    }

    protected sealed override void OnDisappearing()
    {
        base.OnDisappearing();
        // These removals balance the subscriptions made in OnAppearing, and preferences are then
        // written to the preferences file with the returned result discarded.
        scanTool.OnConnectionStateChanged -= UpdateCanChangeUnits;
        pidMonitor.IsMonitoringChanged -= UpdateCanChangeUnits;
        _ = preferences.To(filePathService.CreatePreferencesFilePath());
    }

    /// <summary>
    /// Editing is allowed only when both are off; for example, connected but not monitoring gives
    /// false.
    /// </summary>
    private void UpdateCanChangeUnits(object? sender, EventArgs e) => CanChangeUnits = !scanTool.IsConnected && !pidMonitor.IsMonitoring;

    private void UnitPreference_BeforeDisplayingSelectorPage(object sender, EventArgs e) => CanChangeUnits = true;
    private void UnitPreference_AfterDisplayingSelectorPage(object sender, EventArgs e)
    {
        _ = preferences.To(filePathService.CreatePreferencesFilePath());
        CanChangeUnits = false;
    }

    /// <summary>
    /// Offers every unit of one category, displaying unit names, and reads and writes that
    /// category's unit in the given system.
    /// </summary>
    private sealed class UnitListPreference : ListPreference<Unit>
    {
        internal UnitListPreference(UnitSystem unitSystem, UnitGroup unitGroup, Action<Unit> saved)
            : base(unitGroup.ToString(), [.. Unit.All.Where(u => u.Category == unitGroup)], [.. Unit.All.Where(u => u.Category == unitGroup).Select(u => u.Name)],
                () => unitSystem[unitGroup], unit => Set(unitSystem, unitGroup, unit, () => saved(unit)))
        {
        }

        internal static void Set(UnitSystem newUnitSystem, UnitGroup unitGroup, Unit newUnit, Action callback)
        {
            // The early return for an unchanged unit means the callback, which saves and rebinds,
            // runs only on a real change.
            if (newUnit == newUnitSystem[unitGroup]) { return; }

            newUnitSystem.SetUnit(unitGroup, newUnit);
            callback?.Invoke();
        }
    }
}
