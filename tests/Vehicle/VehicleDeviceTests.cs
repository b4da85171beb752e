using System.Net;
using System.Net.Sockets;
using Elm327Simulator;
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Connection;
using OCTech.Utilities.Settings;
using OCTech.Utilities.VehicleManagement;

namespace OBDFusion.Tests;

public sealed class VehicleDeviceTests : IDisposable
{
    readonly Elm327Server server = new();

    public VehicleDeviceTests() => server.Start(0);

    public void Dispose() => server.Stop();

    static AppSession Start(int port)
    {
        var app = new AppSession();
        app.Screen.Services.GetRequiredService<Preferences>().Set(ScanToolPreferences.WiFiPort, port);
        app.Screen.WaitFor("Caution");
        app.Send("tap OK");
        app.Send("tap Vehicle Device");
        return app;
    }

    [Fact]
    public void Vehicle_device_connects_shows_vin_and_make_keeps_the_vehicle_and_disconnects()
    {
        using var app = Start(server.Port);
        app.Send("tap Connect");
        var screen = app.Screen.WaitFor("[Disconnect]");
        Assert.Contains($"VIN: {server.Car.Vin}  Make: Chevrolet", screen);
        var vehicle = app.Screen.Services.GetRequiredService<IVehicleManagementService>().ActiveVehicle!;
        Assert.Equal(server.Car.Vin, vehicle.VehicleSpecificConfiguration.Vin);
        Assert.Contains((byte)0x0C, vehicle.VehicleReport.SupportedPids["7E8"]);

        screen = app.Send("tap Disconnect");
        Assert.Contains("[Connect]", screen);
        Assert.Contains("Vehicle: Chevrolet 2021 Chevrolet", screen);
    }

    [Fact]
    public void A_wrong_port_ends_in_the_error_that_names_the_address()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        using var app = Start(closedPort);
        app.Send("tap Connect");
        var screen = app.Screen.WaitFor("Connection Failed");
        Assert.Contains($"No OBD-II adapter answers at 127.0.0.1:{closedPort}", screen);
        Assert.Contains("[Connect]", app.Send("tap OK"));
    }
}
