/*
 * Drives the setup assistant through a CarSession by sending tap and type commands and checking
 * the screen text that comes back. The first test picks Imperial units and checks both the unit
 * provider and the saved speed unit. It then tests a simulated connection and checks the saved
 * connection type. The second test stops the adapter server first, so the connection test fails
 * and the error text is carried into a support message.
 */
using Microsoft.Maui.ApplicationModel.Communication;
using OCTech.AppCore.Connection;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Units;
using OCTech.Utilities.Settings;

namespace OBDFusion.Tests;

public sealed class SetupAssistantTests
{
    [Fact]
    public void Setup_assistant_saves_the_units_then_tests_the_simulated_vehicle_and_saves_the_choice()
    {
        using var car = new CarSession();
        Assert.Contains("(o) Metric", car.Send("tap Vehicle Device", "tap Setup Assistant"));
        car.Send("tap Imperial");
        car.SendThenWaitFor("tap Next", "Connection type: WiFi");
        Assert.Equal("Imperial", car.Get<IUnitSystemProvider>().UnitSystem.Name);
        Assert.Equal("mph", car.Get<Preferences>().Get<string>("Unit.Speed"));

        car.SendThenWaitFor("tap Next", "[Test Connection]");
        Assert.Contains("Let's get Simulated", car.Send("tap Simulate a vehicle"));
        var screen = car.SendThenWaitFor("tap Test Connection", "VIN:");
        Assert.Contains("Connected to Volkswagen", screen);
        Assert.Contains("Adapter answered: on", screen);
        car.Send("tap Connect to my vehicle");
        car.SendThenWaitFor("tap Next", "== Vehicle Device ==");
        // The fallback of Simulated means an unsaved key would fail this check rather than pass by
        // default.
        Assert.Equal(ConnectionType.WiFi, car.Get<Preferences>().Get(ScanToolPreferences.ConnectionType, ConnectionType.Simulated));
    }

    [Fact]
    public void Connection_step_shows_why_the_adapter_failed()
    {
        using var car = new CarSession();
        // With the server stopped nothing listens on its port, so the connection test must fail
        // and name that address.
        car.Server.Stop();
        car.Send("tap Vehicle Device", "tap Setup Assistant");
        car.SendThenWaitFor("tap Next", "Connection type:");
        car.SendThenWaitFor("tap Next", "[Test Connection]");
        car.Send("tap Simulate a vehicle");
        Assert.Contains("Let's get Connected", car.Send("tap Connect to my vehicle"));
        var screen = car.SendThenWaitFor("tap Test Connection", "Connection failed");
        Assert.Contains($"No OBD-II adapter answers at 127.0.0.1:{car.Server.Port}", screen);
        Assert.Contains("Adapter failed: on", screen);
        car.SendThenWaitFor("tap Next", "[Contact support]");
        car.SendThenWaitFor("tap Contact support", "[Send]");
        car.Send("type Email driver@example.com", "type Message No answer", "tap Send");
        car.WaitFor("Sent to support@obdfusion.com");
        // The composed mail body is expected to hold the typed message, a blank line, then the
        // connection error text.
        Assert.Contains(Email.Composed, mail => mail.Body!.Contains($"No answer\n\nNo OBD-II adapter answers at 127.0.0.1:{car.Server.Port}"));
    }
}
