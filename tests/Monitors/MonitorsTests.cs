using Microsoft.Maui.ApplicationModel;
using OBDFusion.Pages.Monitors;
using OCTech.Mvvm.ViewModels.Monitors;
using OCTech.OBD2;

namespace OBDFusion.Tests;

public sealed class MonitorsTests
{
    [Fact]
    public void Readiness_shows_each_monitor_and_the_mil_since_clear_or_this_drive_cycle()
    {
        using var app = new VehicleAppSession().Connect();
        var screen = app.Send("tap Monitors", "EGR");
        Assert.Contains("MIL on, 2 trouble codes", screen);
        Assert.Contains("Evaporative system: Incomplete", screen);
        Assert.Contains("Catalyst: Complete", screen);
        Assert.Contains("Heated catalyst: Not supported", screen);
        screen = app.Send("tap This drive cycle", "MIL off");
        Assert.Contains("MIL off, 0 trouble codes", screen);
        Assert.Contains("Catalyst: Incomplete", screen);
    }

    [Fact]
    public void Without_a_connection_the_tabs_say_so()
    {
        using var app = new VehicleAppSession();
        Assert.Contains("No adapter connected", app.Send("tap Monitors"));
        Assert.Contains("No adapter connected", app.Send("tap Vehicle Info"));
    }

    [Fact]
    public void Oxygen_sensor_tests_show_value_limits_and_result()
    {
        using var app = new VehicleAppSession().Connect();
        app.Send("tap Monitors");
        var screen = app.Send("tap O2 Sensors", "failed");
        Assert.Contains("20 tests, 0 failed", screen);
        Assert.Contains("Bank 1 - Sensor 2: Rich to lean sensor switch time\n  0.072 s\n  min 0.02 s\n  max 0.24 s\n  Pass", screen);
    }

    [Fact]
    public void On_board_monitoring_marks_the_failed_tests()
    {
        using var app = new VehicleAppSession().Connect();
        app.Send("tap Monitors");
        var screen = app.Send("tap On-Board", "failed");
        Assert.Contains("8 tests, 2 failed", screen);
        Assert.Contains("Catalyst monitor Bank 1: Manufacturer test $80\n  812\n  min 0\n  max 600\n  Fail", screen);
    }

    [Fact]
    public async Task Test_results_list_the_tests_of_the_monitor_and_tell_when_closed()
    {
        using var app = new VehicleAppSession();
        var closed = false;
        var empty = new TestResultsViewModel { Meter = new("7E8", 0x21, 0x80, 0, 0, 0, "") };
        empty.Closed += (_, _) => closed = true;
        await MainThread.InvokeOnMainThreadAsync(() => app.App.Screen.Window.Page!.Navigation.PushModalAsync(new TestResultsPage(empty, "Catalyst")));
        Assert.Contains("No test results for this monitor.", app.Send("show"));
        app.Send("back");
        Assert.True(closed);

        app.Connect();
        var misfire = (await app.Get<ScanTool>().ReadOnBoardTestsAsync()).First(t => t.MonitorId == 0xA2);
        await MainThread.InvokeOnMainThreadAsync(() => app.App.Screen.Window.Page!.Navigation.PushModalAsync(
            new TestResultsPage(new TestResultsViewModel { Meter = misfire }, misfire.Description)));
        var screen = app.App.Screen.WaitFor("Fail");
        Assert.Contains("== Misfire cylinder 1: EWMA misfire counts for last 10 driving cycles ==", screen);
        Assert.Contains("74 counts\n  min 0 counts\n  max 30 counts\n  Fail", screen);
        Assert.DoesNotContain("No test results", screen);
    }

    [Fact]
    public void Vehicle_information_lists_vin_and_each_ecu()
    {
        using var app = new VehicleAppSession().Connect();
        app.Send("tap Monitors");
        var screen = app.Send("tap Vehicle Info", "TCM");
        Assert.Contains("VIN: " + app.Get<ScanTool>().VehicleVIN, screen);
        Assert.Contains("ECM-EngineControl (7E8)\n*   Calibration ID: 12690552AB\n*   CVN: 1A2B3C4D", screen);
        Assert.Contains("TCM-TransmissionCtl (7E9)", screen);
    }
}
