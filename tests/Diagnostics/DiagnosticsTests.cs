/*
 * Drives the app's trouble-code screens end to end through a CarSession that talks to a simulated
 * adapter. Each test taps through the UI with Send, blocks on SendThenWaitFor until the expected
 * text appears, and asserts on the rendered screen text. The tests cover reading, clearing,
 * per-code memos, freeze frames, live PID values and the report, and several check behaviour both
 * before and after Connect.
 */
using OCTech.Mvvm.ViewModels.Diagnostics;
using OCTech.OBD2.Services;
using OCTech.OBD2.Units;

namespace OBDFusion.Tests;

public sealed class DiagnosticsTests
{
    [Fact]
    public void Reads_stored_pending_and_permanent_codes_per_ecu_once_an_adapter_is_connected()
    {
        using var car = new CarSession();
        car.Send("tap Trouble Codes");
        // Reading before Connect must produce the view model's not-connected message instead of a
        // code list.
        Assert.Contains(VehicleReadingViewModel.NotConnectedMessage, car.Send("tap Read"));
        car.Connect();
        // The count is 4 because P0420 is reported both as Stored and as Permanent, as the report
        // test shows, alongside the stored P0301 and the pending P0171.
        var screen = car.SendThenWaitFor("tap Read", "trouble codes.");
        Assert.Contains("Engine (7E8)", screen);
        Assert.Contains("P0301 Stored Cylinder 1 misfire detected", screen);
        Assert.Contains("P0171 Pending System too lean (Bank 1)", screen);
        Assert.Contains("P0420 Permanent Catalyst system efficiency below threshold (Bank 1)", screen);
        Assert.Contains("4 trouble codes.", screen);
    }

    [Fact]
    public void Clear_asks_first_and_the_next_read_has_only_the_permanent_code()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Trouble Codes");
        car.SendThenWaitFor("tap Read", "trouble codes.");
        // The first Clear only opens a confirmation; Cancel returns to the list with the codes
        // untouched.
        Assert.Contains("---- Clear trouble codes ----", car.Send("tap Clear"));
        Assert.Contains("P0301", car.Send("tap Cancel"));
        car.Send("tap Clear");
        // This second Clear is the confirm button on the confirmation page.
        car.SendThenWaitFor("tap Clear", "Trouble codes cleared");
        // Permanent codes survive a clear, so the next read drops from 4 codes to 1.
        var screen = car.SendThenWaitFor("tap Read", "1 trouble codes.");
        Assert.DoesNotContain("P0301", screen);
        Assert.Contains("P0420 Permanent", screen);
    }

    [Fact]
    public void Memo_and_explanation_are_kept_and_a_storage_failure_is_shown()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Trouble Codes");
        car.SendThenWaitFor("tap Read", "trouble codes.");
        car.Send("tap P0301", "type Memo Coil 1 swapped", "type Explanation Misfire follows the coil", "back");
        var screen = car.Send("tap P0301");
        Assert.Contains("Memo: Coil 1 swapped", screen);
        Assert.Contains("Explanation: Misfire follows the coil", screen);

        // Replacing the memo file with a directory of the same name makes the next save fail,
        // which must surface as a storage-error page.
        var file = Path.Combine(car.App.DataDirectory, "TroubleCodeMemos.json");
        File.Delete(file);
        Directory.CreateDirectory(file);
        Assert.Contains("---- Storage error ----", car.Send("type Memo Plugs"));
    }

    [Fact]
    public void Freeze_frame_shows_the_code_and_values_in_the_users_units()
    {
        using var car = new CarSession();
        ((UnitSystemProvider)car.Get<IUnitSystemProvider>()).UnitSystem = UnitSystem.Imperial;
        car.Connect().Send("tap Trouble Codes");
        var screen = car.SendThenWaitFor("tap Freeze Frame", "Engine speed");
        Assert.Contains("Freeze frame of P0301 Cylinder 1 misfire detected (Engine)", screen);
        Assert.Contains("Vehicle speed: 44.74 mph", screen);
        Assert.Contains("Engine speed: 2449 rpm", screen);
    }

    [Fact]
    public void Live_values_update_while_the_tab_is_shown_and_open_their_details()
    {
        using var car = new CarSession().Connect();
        var monitor = (PIDMonitor)car.Get<IPIDMonitor>();
        car.Send("tap Trouble Codes");
        car.SendThenWaitFor("tap PID Values", "Engine speed:");
        // Records how many PIDs the live tab asked the monitor for; leaving that tab for Report
        // must release some of them.
        var read = monitor.RequiredPIDs.Count;
        Assert.True(monitor.IsMonitoring);
        Assert.Contains("PID 010C from Engine (7E8)", car.Send("tap Engine speed"));
        car.Send("back", "tap Report");
        Assert.True(monitor.RequiredPIDs.Count < read);
    }

    [Fact]
    public void Report_lists_vehicle_vin_protocol_codes_and_monitors()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Trouble Codes");
        var screen = car.SendThenWaitFor("tap Report", "EGR");
        Assert.Contains("Vehicle: Chevrolet", screen);
        Assert.Contains("VIN: " + car.Server.Car.Vin, screen);
        Assert.Contains("Protocol: ISO 15765-4 (CAN 11/500)", screen);
        Assert.Contains("Trouble codes: P0301 (Stored), P0420 (Stored), P0171 (Pending), P0420 (Permanent)", screen);
        // The MIL line shows 2 codes while four codes are listed, so the test checks each figure
        // on its own.
        Assert.Contains("MIL: On, 2 codes", screen);
        Assert.Contains("Evaporative system: Incomplete", screen);
    }
}
