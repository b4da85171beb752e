/*
 * Shows the scan tool's connection status and the vehicle it describes, and offers connect or
 * disconnect and the setup assistant. The page listens for status changes only while it is
 * visible, and each change redraws the labels on the UI thread.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.Utilities.VehicleManagement;

namespace OBDFusion.Pages.Setup;

/// <summary>
/// The vehicle device: connects to and disconnects from the vehicle, shows the connected vehicle, and opens the setup assistant.
/// </summary>
public sealed class VehicleDevicePage : ContentPage
{
    readonly ScanTool scanTool;
    readonly IVehicleManagementService vehicleManagementService;
    readonly Label status = new();
    readonly Label vehicle = new();
    readonly Button connect = new();

    public VehicleDevicePage(ScanTool scanTool, IUserInitiatedActionHandler userInitiatedActionHandler, IVehicleManagementService vehicleManagementService, IServiceProvider services)
    {
        this.scanTool = scanTool;
        this.vehicleManagementService = vehicleManagementService;
        Title = "Vehicle Device";
        connect.Clicked += async (_, _) =>
        {
            // The same button disconnects when connected and starts a connection otherwise; its
            // text is set in Refresh.
            if (scanTool.IsConnected)
            {
                await scanTool.DisconnectAsync();
            }
            else
            {
                await userInitiatedActionHandler.RequestInitializeScanToolAsync(false);
            }
        };
        var setup = new Button { Text = "Setup Assistant" };
        // The navigation service is resolved when the button is clicked, not when the page is
        // built.
        setup.Clicked += async (_, _) => await services.GetRequiredService<INavigationService>().View.ShowSetupAssistant(true);
        Content = new VerticalStackLayout { Children = { status, vehicle, connect, setup } };
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        scanTool.ConnectionStatusDetailsStatusChanged += OnStatusChanged;
        // The status may have changed while the page was hidden, so the labels are redrawn at
        // once.
        Refresh();
    }

    protected override void OnDisappearing()
    {
        scanTool.ConnectionStatusDetailsStatusChanged -= OnStatusChanged;
        base.OnDisappearing();
    }

    /// <summary>
    /// The event may be raised off the UI thread, so the labels are updated through the dispatcher.
    /// </summary>
    void OnStatusChanged(object? sender, ConnectionStatusDetailsEventArgs e) => Dispatcher.Dispatch(Refresh);

    void Refresh()
    {
        // The enum name is shown when the status has no message.
        status.Text = scanTool.Status.Message ?? scanTool.Status.ConnectionStatus.ToString();
        var configuration = vehicleManagementService.ActiveVehicle?.VehicleSpecificConfiguration;
        // A connected tool shows its VIN and make. Otherwise the active vehicle's stored year,
        // make and model are shown, and the label is empty when there is no active vehicle or
        // configuration.
        vehicle.Text = scanTool.IsConnected ? $"VIN: {scanTool.VehicleVIN}  Make: {scanTool.VehicleMake}"
            : configuration != null ? $"Vehicle: {vehicleManagementService.ActiveVehicle} {configuration.CarYear} {configuration.CarMake} {configuration.CarModel}" : null;
        connect.Text = scanTool.IsConnected ? "Disconnect" : "Connect";
    }
}
