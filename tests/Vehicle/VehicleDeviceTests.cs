/*
 * Covers the Vehicle Device screen and the Communications settings through a CarSession against a
 * local simulated adapter server. One test connects, checks the VIN and make shown on screen and
 * in the active vehicle kept by the vehicle management service, then disconnects. Another stops
 * the server so connecting fails with an error naming the address. The last test checks that
 * invalid address and port input is rejected, that valid choices end up in ScanToolSettings, and
 * that a Bluetooth LE connection still reaches the simulator.
 */
using OCTech.OBD2.CommunicationStrategies;
using OCTech.OBD2.Communications;
using OCTech.Utilities.VehicleManagement;

namespace OBDFusion.Tests;

public sealed class VehicleDeviceTests
{
    [Fact]
    public void Vehicle_device_connects_shows_vin_and_make_keeps_the_vehicle_and_disconnects()
    {
        using var car = new CarSession();
        car.Send("tap Vehicle Device", "tap Connect");
        Assert.Contains($"VIN: {car.Server.Car.Vin}  Make: Chevrolet", car.WaitFor("[Disconnect]"));
        var vehicle = car.Get<IVehicleManagementService>().ActiveVehicle!;
        Assert.Equal(car.Server.Car.Vin, vehicle.VehicleSpecificConfiguration.Vin);
        // Supported PIDs are looked up by the responding header key, so the vehicle report is
        // keyed per answering unit.
        Assert.Contains((byte)0x0C, vehicle.VehicleReport.SupportedPids["7E8"]);
        var screen = car.Send("tap Disconnect");
        Assert.Contains("[Connect]", screen);
        // After disconnecting, the screen still names the vehicle, which shows the active vehicle
        // is kept.
        Assert.Contains("Vehicle: Chevrolet 2021 Chevrolet", screen);
    }

    [Fact]
    public void A_wrong_port_ends_in_the_error_that_names_the_address()
    {
        using var car = new CarSession();
        car.Server.Stop();
        car.Send("tap Vehicle Device", "tap Connect");
        Assert.Contains($"No OBD-II adapter answers at 127.0.0.1:{car.Server.Port}", car.WaitFor("Connection Failed"));
        Assert.Contains("[Connect]", car.Send("tap OK"));
    }

    [Fact]
    public void Communications_settings_check_and_keep_the_address_port_adapter_and_polling_and_bluetooth_le_reaches_the_adapter()
    {
        using var car = new CarSession();
        Assert.Contains("Address: 127.0.0.1", car.Send("tap Settings", "tap Communications"));
        Assert.Contains("Enter an IPv4 address", car.Send("type Address 127.0.0.999"));
        // 70000 is above the 65535 upper bound of the allowed port range, so it is rejected.
        Assert.Contains("Enter a whole number from 1 to 65535.", car.Send("type Port 70000"));
        car.Send("type Address 127.0.0.2", "type Port 35001", "set Connection type BluetoothLE", "tap Fast polling");
        car.SendThenWaitFor("tap Choose the Bluetooth LE adapter", "*   OBDBLE");
        car.SendThenWaitFor("tap OBDBLE", "Bluetooth LE adapter: OBDBLE");
        // Reopening the chooser and going back must leave the earlier Bluetooth LE choice in
        // place.
        car.SendThenWaitFor("tap Choose the Bluetooth LE adapter", "*   OBDBLE");
        Assert.Contains("Bluetooth LE adapter: OBDBLE", car.Send("back", "wait 1"));
        var settings = car.Get<ScanToolSettings>();
        // A single tuple comparison checks all five saved settings at once and reports any
        // mismatch together.
        Assert.Equal(("127.0.0.2", 35001, ConnectionType.BluetoothLE, "OBDBLE", PollingStrategy.Fast),
            (settings.Host, settings.Port, settings.ConnectionType, settings.DeviceName, settings.PollingStrategy));

        // Points the simulator variable at this server's port before connecting. The Bluetooth LE
        // link label and the server's VIN are then expected from the tool.
        Environment.SetEnvironmentVariable("ELM327_SIMULATOR", $"127.0.0.1:{car.Server.Port}");
        var tool = car.Connect().Get<ScanTool>();
        Assert.StartsWith("Bluetooth LE", tool.AdapterConnectionState!.Link);
        Assert.Equal(car.Server.Car.Vin, tool.VehicleVIN);
    }
}
