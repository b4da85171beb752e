/*
 * Edits the stored vehicles: choosing a vehicle loads its nickname, year, make and model into
 * editable fields. Commands save, activate or delete the vehicle, add one manually, or open
 * enhanced diagnostics. After each change, the list, the active-vehicle label and the selection
 * are re-announced. ManuallyAddVehicleViewModel creates a new vehicle from a nickname and the PIDs
 * marked as supported.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Storage;
using OCTech.AppCore.Primitives;
using OCTech.AppCore.Services;
using OCTech.InAppPurchasing.Services;
using OCTech.OBD2;
using OCTech.OBD2.Enhanced;
using OCTech.OBD2.Primitives;
using OCTech.Utilities.VehicleManagement;
using OCTech.Utilities.VehicleReporting;

namespace OCTech.Mvvm.ViewModels.Settings;

public sealed class VehicleEditorViewModel : ObservableObject
{
    public const string EnhancedDiagnosticsProductId = "enhanced_diagnostics";
    readonly IVehicleManagementService vehicleManagementService;
    readonly INavigationService? navigationService;
    Vehicle? selectedVehicle;
    string? nickname, year, make, model, message;

    public VehicleEditorViewModel(IVehicleManagementService vehicleManagementService, ScanTool scanTool, INavigationService? navigationService = null,
        IInAppPurchaseService? purchases = null, IDialogService? dialogService = null)
    {
        this.vehicleManagementService = vehicleManagementService;
        this.navigationService = navigationService;
        // Selection starts on the active vehicle, so the fields show it at once.
        selectedVehicle = vehicleManagementService.ActiveVehicle;
        Load();
        SaveCommand = new RelayCommand(Save);
        // Change runs the action only when a vehicle is selected, then refreshes the list
        // bindings.
        MakeActiveCommand = new RelayCommand(() => Change(vehicleManagementService.SelectVehicle));
        DeleteCommand = new RelayCommand(() => Change(v =>
        {
            // After deletion, the selection moves to whichever vehicle the service now reports as
            // active, and the fields reload from it.
            vehicleManagementService.DeleteVehicle(v);
            selectedVehicle = vehicleManagementService.ActiveVehicle;
            Load();
        }));
        ManuallyAddVehicleCommand = new AsyncRelayCommand(async () =>
        {
            // Requires a navigation service; the result's WasSaved flag chooses the message.
            var result = await navigationService!.VehicleEditor.ShowManuallyAddVehicle();
            Message = result.WasSaved ? "The vehicle was saved." : "The vehicle was not saved.";
            Refresh();
        });
        EnhancedDiagnosticsCommand = new AsyncRelayCommand(async () =>
        {
            // Checks run in order: the extra must be purchased, then the tool must be connected
            // with a vehicle selected, then a network must be chosen in the dialog. Only after all
            // three does the viewer open.
            if (purchases == null || !await purchases.IsPurchasedAsync(EnhancedDiagnosticsProductId))
            {
                Message = "Enhanced diagnostics is an extra: buy it in Settings, Extras.";
            }
            else if (!scanTool.IsConnected || selectedVehicle == null)
            {
                Message = "Connect to the vehicle first.";
            }
            else if (await dialogService!.DisplayNetworkSelectionAsync(NetworkType.Enhanced) != null)
            {
                // Diagnostics data for the vehicle lives under the app data folder, in Vehicles
                // and then the vehicle's Id.
                await navigationService!.VehicleEditor.ShowNetworkViewer(selectedVehicle,
                    new EnhancedDiagnostic(Path.Combine(FileSystem.AppDataDirectory, "Vehicles", selectedVehicle.Id), scanTool));
            }
        });
    }

    /// <summary>
    /// Returns a fresh copy on every read, so raising Vehicles makes bindings see additions and
    /// removals.
    /// </summary>
    public IReadOnlyList<Vehicle> Vehicles => [.. vehicleManagementService.Vehicles];

    public string ActiveVehicle => $"Active vehicle: {vehicleManagementService.ActiveVehicle?.Name ?? "none"}";

    public Vehicle? SelectedVehicle
    {
        get => selectedVehicle;
        set
        {
            // Changing the selection reloads the fields, discarding unsaved edits.
            if (SetProperty(ref selectedVehicle, value))
            {
                Load();
            }
        }
    }

    public string? Nickname { get => nickname; set => SetProperty(ref nickname, value); }

    public string? Year { get => year; set => SetProperty(ref year, value); }

    public string? Make { get => make; set => SetProperty(ref make, value); }

    public string? Model { get => model; set => SetProperty(ref model, value); }

    public string? Message { get => message; private set => SetProperty(ref message, value); }

    /// <summary>
    /// One entry per ECU key in the vehicle report, labeled with the ECU's name and key; empty when
    /// nothing is selected.
    /// </summary>
    public List<EcuSupportedItemsViewModel> SupportedPids =>
        [.. (selectedVehicle?.VehicleReport.SupportedPids ?? []).Select(e => new EcuSupportedItemsViewModel($"{EcuMessage.NameOf(e.Key)} ({e.Key})", e.Value))];

    public ICommand SaveCommand { get; }

    public ICommand MakeActiveCommand { get; }

    public ICommand DeleteCommand { get; }

    public ICommand ManuallyAddVehicleCommand { get; }

    public ICommand EnhancedDiagnosticsCommand { get; }

    /// <summary>
    /// Validates the input, then writes the trimmed nickname, the year, the make and the model into
    /// the vehicle and saves it.
    /// </summary>
    void Save()
    {
        if (selectedVehicle == null)
        {
            return;
        }

        int? carYear = int.TryParse(Year, out var parsed) ? parsed : null;
        // The nickname is required. The year is optional, but if given it must parse and be at
        // least 1900: a blank year saves no year, while 1899 or abc is rejected.
        if (string.IsNullOrWhiteSpace(Nickname) || (!string.IsNullOrWhiteSpace(Year) && carYear is null or < 1900))
        {
            Message = "Enter a nickname, and the year as a number such as 2019.";
            return;
        }

        selectedVehicle.Name = Nickname.Trim();
        var configuration = selectedVehicle.VehicleSpecificConfiguration;
        configuration.CarYear = carYear;
        configuration.CarMake = Make;
        configuration.CarModel = Model;
        vehicleManagementService.SaveVehicle(selectedVehicle);
        Message = $"{selectedVehicle.Name} saved.";
        Refresh();
    }

    /// <summary>
    /// Does nothing when no vehicle is selected.
    /// </summary>
    void Change(Action<Vehicle> change)
    {
        if (selectedVehicle != null)
        {
            change(selectedVehicle);
            Refresh();
        }
    }

    void Load()
    {
        // With no selection, every field becomes null.
        var configuration = selectedVehicle?.VehicleSpecificConfiguration;
        Nickname = selectedVehicle?.Name;
        Year = configuration?.CarYear?.ToString();
        Make = configuration?.CarMake;
        Model = configuration?.CarModel;
        OnPropertyChanged(nameof(SupportedPids));
    }

    void Refresh()
    {
        OnPropertyChanged(nameof(Vehicles));
        OnPropertyChanged(nameof(ActiveVehicle));
        // SelectedVehicle is raised too, so bindings re-read it after the list is replaced.
        OnPropertyChanged(nameof(SelectedVehicle));
    }
}

public sealed class ManuallyAddVehicleViewModel(IVehicleManagementService vehicleManagementService) : ObservableObject
{
    public event EventHandler? SaveClicked;

    public string? Nickname { get; set; }

    public List<EcuSupportedItemsViewModel> SupportedSaePids { get; private set; } = [];

    public ICommand SaveCommand => new RelayCommand(() => SaveClicked?.Invoke(this, EventArgs.Empty));

    public void SetSupportedSaePids(List<EcuSupportedItemsViewModel> supportedSaePids)
    {
        // Replaces the list and announces it, since the auto-property does not notify.
        SupportedSaePids = supportedSaePids;
        OnPropertyChanged(nameof(SupportedSaePids));
    }

    /// <summary>
    /// Returns false without saving when the nickname is blank. Otherwise it adds a vehicle whose
    /// report lists, under the key Manual, the PID of every entry marked as supported.
    /// </summary>
    public Task<bool> SaveVehicle(List<EcuSupportedItemsViewModel> supportedSaePids)
    {
        if (string.IsNullOrWhiteSpace(Nickname))
        {
            return Task.FromResult(false);
        }

        var vehicle = new Vehicle { Name = Nickname.Trim() };
        vehicle.VehicleReport.SupportedPids["Manual"] = [.. supportedSaePids.SelectMany(s => s.Pids).Where(p => p.IsSupported).Select(p => p.Pid)];
        vehicleManagementService.AddVehicle(vehicle);
        return Task.FromResult(true);
    }
}
