/*
 * Exercises the garage pages on a CarSession. It edits and saves the connected vehicle, lists its
 * supported PIDs, deletes it and checks the enhanced diagnostics extra. It also adds a vehicle by
 * hand and tests user-defined PIDs with formula checking and live reading. Persistence is checked
 * by building a fresh VehicleManagementService over the same scan tool and reading back what the
 * pages saved.
 */
using OCTech.Mvvm.ViewModels.Settings;
using OCTech.Utilities.VehicleManagement;
using Plugin.InAppBilling;

namespace OBDFusion.Tests;

public sealed class GarageTests
{
    [Fact]
    public async Task Garage_edits_the_connected_vehicle_keeps_it_shows_its_pids_deletes_it_and_enhanced_diagnostics_is_an_extra_that_needs_a_connection()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Garage");
        Assert.Contains($"VIN: {car.Server.Car.Vin}", car.Send("tap Chevrolet"));
        // A year of 20x1 is not a number, so Save is refused with the validation message.
        car.Send("type Year 20x1");
        Assert.Contains("Enter a nickname, and the year as a number", car.Send("tap Save"));
        var screen = car.Send("type Year 2021", "type Model Malibu", "type Nickname Daily", "tap Save");
        Assert.Contains("Daily saved.", screen);
        Assert.Contains("Malibu", screen);
        // A new service instance reads the saved name and model, showing the edit was stored and
        // not only displayed.
        var restarted = new VehicleManagementService(car.Get<ScanTool>());
        Assert.Equal(("Daily", "Malibu"), (restarted.ActiveVehicle!.Name, restarted.ActiveVehicle.VehicleSpecificConfiguration.CarModel));

        Assert.Contains("Enhanced diagnostics is an extra", car.Send("tap Enhanced Diagnostics"));
        // The group header counts 33 PIDs. Tapping the group hides its PIDs, so Engine speed is no
        // longer listed.
        screen = car.SendThenWaitFor("tap Supported PIDs", "Engine (7E8) (33)");
        Assert.Contains("Engine (7E8) (33)", screen);
        Assert.Contains("0C Engine speed", screen);
        Assert.DoesNotContain("0C Engine speed", car.Send("tap Engine (7E8)"));
        car.Send("back");
        Assert.Contains("Active vehicle: none", car.Send("tap Delete"));
        // After Delete no vehicle is active, and a fresh service finds no stored vehicles.
        Assert.Empty(new VehicleManagementService(car.Get<ScanTool>()).Vehicles);

        await car.Get<ScanTool>().DisconnectAsync();
        // Even with the extra bought, enhanced diagnostics needs a live connection.
        InAppBilling.SetPurchasedForTest(VehicleEditorViewModel.EnhancedDiagnosticsProductId);
        Assert.Contains("Connect to the vehicle first.", car.Send("tap Enhanced Diagnostics"));
    }

    [Fact]
    public void Manually_added_vehicle_is_saved_with_the_ticked_pids_only_with_a_nickname_and_made_active()
    {
        using var car = new CarSession();
        car.Send("tap Garage", "tap Manually Add Vehicle");
        // Saving without a nickname is refused.
        car.SendThenWaitFor("tap Save", "The vehicle was not saved.");
        car.Send("tap Manually Add Vehicle", "type Nickname Weekend", "tap 0C Engine speed");
        car.SendThenWaitFor("tap Save", "*   Weekend");
        // Only the ticked PID 0x0C is stored, under the Manual key of the vehicle's supported
        // PIDs.
        Assert.Equal([(byte)0x0C], car.Get<IVehicleManagementService>().Vehicles.Single(v => v.Name == "Weekend").VehicleReport.SupportedPids["Manual"]);
        car.Send("tap Weekend");
        Assert.Contains("Active vehicle: Weekend", car.Send("tap Make Active"));
    }

    [Fact]
    public void User_defined_pid_is_checked_saved_and_read_live()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Garage", "tap User-Defined PIDs", "tap Add PID", "type Name Coolant", "type PID 05", "type Formula A-");
        // A formula ending in an operator is rejected. A-40 is then accepted, and the entry shows
        // its PID, formula and units.
        Assert.Contains("Formula error", car.Send("tap Save"));
        car.Send("type Formula A-40", "type Units °C");
        car.SendThenWaitFor("tap Save", "Coolant (0105: A-40 °C)");
        car.Send("back", "tap User-Defined PIDs");
        // Back on the list, the PID is read live and shows a whole number of °C, which may be
        // negative.
        Assert.Matches(@"\n  -?\d+ °C\n", car.WaitFor(" °C\n"));
        Assert.Contains("Formula: A-40", car.Send("tap Coolant (0105: A-40 °C)"));
        car.Send("back");
        // Deleting the PID removes it from the list.
        Assert.DoesNotContain("Coolant", car.Send("tap Delete Coolant"));
    }
}
