/*
 * Checks the Monitors tab against the simulated adapter. It covers readiness status and the MIL,
 * both since clear and for the current drive cycle, oxygen-sensor and on-board test results with
 * their limits, and per-ECU vehicle information. Each test waits for text that appears late on the
 * page, such as EGR, failed or TCM, before asserting.
 */
namespace OBDFusion.Tests;

public sealed class MonitorsTests
{
    [Fact]
    public void Readiness_shows_each_monitor_and_the_mil_since_clear_or_this_drive_cycle_once_connected()
    {
        using var car = new CarSession();
        Assert.Contains("No adapter connected", car.Send("tap Monitors"));
        // Back leaves the not-connected page so that the next tap reads the monitors again.
        car.Connect().Send("back");
        var screen = car.SendThenWaitFor("tap Monitors", "EGR");
        Assert.Contains("MIL on, 2 trouble codes", screen);
        Assert.Contains("Evaporative system: Incomplete", screen);
        Assert.Contains("Catalyst: Complete", screen);
        Assert.Contains("Heated catalyst: Not supported", screen);
        // The drive-cycle view has its own status, so a monitor complete since clear can show as
        // incomplete here.
        screen = car.SendThenWaitFor("tap This drive cycle", "MIL off");
        Assert.Contains("MIL off, 0 trouble codes", screen);
        Assert.Contains("Catalyst: Incomplete", screen);
    }

    [Fact]
    public void Oxygen_sensor_tests_show_value_limits_and_result()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Monitors");
        var screen = car.SendThenWaitFor("tap O2 Sensors", "failed");
        Assert.Contains("20 tests, 0 failed", screen);
        // Each result is rendered as the name, followed by indented value, min, max and verdict
        // lines.
        Assert.Contains("Bank 1 - Sensor 2: Rich to lean sensor switch time\n  0.072 s\n  min 0.02 s\n  max 0.24 s\n  Pass", screen);
    }

    [Fact]
    public void On_board_monitoring_marks_the_failed_tests_and_opens_the_results_of_one()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Monitors");
        var screen = car.SendThenWaitFor("tap On-Board", "failed");
        Assert.Contains("8 tests, 2 failed", screen);
        // 812 is above the max of 600, so this test is marked Fail.
        Assert.Contains("Catalyst monitor Bank 1: Manufacturer test $80\n  812\n  min 0\n  max 600\n  Fail", screen);
        screen = car.SendThenWaitFor("tap Misfire cylinder 1", "max 30 counts");
        Assert.Contains("== Misfire cylinder 1: EWMA misfire counts for last 10 driving cycles ==", screen);
        // 74 counts is above the 30-count limit, hence Fail.
        Assert.Contains("74 counts\n  min 0 counts\n  max 30 counts\n  Fail", screen);
        // Back must return to the same summary list.
        car.SendThenWaitFor("back", "8 tests, 2 failed");
    }

    [Fact]
    public void Vehicle_information_lists_vin_and_each_ecu()
    {
        using var car = new CarSession().Connect();
        car.Send("tap Monitors");
        // Waiting for TCM makes sure the second ECU has been read before asserting.
        var screen = car.SendThenWaitFor("tap Vehicle Info", "TCM");
        Assert.Contains("VIN: " + car.Server.Car.Vin, screen);
        Assert.Contains("ECM-EngineControl (7E8)\n*   Calibration ID: 12690552AB\n*   CVN: 1A2B3C4D", screen);
        Assert.Contains("TCM-TransmissionCtl (7E9)", screen);
    }
}
