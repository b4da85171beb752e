/*
 * Covers the Dyno performance timers: quarter-mile distances and delta-speed splits driven by live
 * or injected speed, their input checks, the stored run details, and when the shared
 * PerformanceViewModel stops monitoring. Most tests drive the UI through CarSession. The last test
 * builds the view models by hand over a simulated ScanTool and feeds timestamped speeds straight
 * into AddSpeed.
 */
using System.Text.RegularExpressions;
using Microsoft.Maui.Platform;
using OCTech.Mvvm.ViewModels.Performance;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Services;

namespace OBDFusion.Tests;

public sealed class PerformanceTests
{
    /// <summary>
    /// Parses the seconds from the first "name: d.d s" on screen; without a match the parse throws
    /// and the test fails.
    /// </summary>
    static double Seconds(string screen, string name) => double.Parse(Regex.Match(screen, name + @": (\d+\.\d+) s").Groups[1].Value);

    [Fact]
    public void Quarter_mile_run_times_the_picked_distance_from_live_speed()
    {
        using var car = new CarSession();
        car.Send("tap Dyno", "tap 60 ft", "tap Start");
        Assert.InRange(Seconds(car.WaitFor(" s at ", 40), "60 ft"), 4.5, 7);
    }

    [Fact]
    public void Delta_speed_times_from_one_speed_to_another()
    {
        using var car = new CarSession();
        car.Send("tap Dyno", "tap Delta Speed", "type From 30", "type To 20");
        // An end speed below the start speed is rejected before any run starts.
        Assert.Contains("The end speed must be higher than the start speed.", car.Send("tap Start"));
        // Pushing another page and going back must leave the entered From value in place.
        car.Push(() => new ContentPage());
        car.SendThenWaitFor("back", "From: 30");
        // A new simulated car replaces the current one before the valid 0 to 20 run.
        car.Server.Car = new();
        car.Send("type From 0", "tap Start");
        Assert.InRange(Seconds(car.WaitFor("0-20 km/h:", 40), "0-20 km/h"), 4, 6);
    }

    [Fact]
    public void Details_list_the_runs_and_keep_them_after_a_restart()
    {
        using var car = new CarSession();
        var run = new DateTime(2026, 1, 2, 3, 4, 5);
        car.Get<QuarterMileDetailsViewModel>().AddRun([new DistanceInterval("60 ft", 18.288) { RunStart = run, Seconds = 2.5, Speed = "40 km/h" }], [new SpeedSplit { RunStart = run, Name = "0-30 km/h", Seconds = 2.1 }]);
        // One distance and one split are added directly, and the regex checks that both appear
        // under their headings with two decimals.
        Assert.Matches(@"Distances\s+\*\s+\S+ \S+ 60 ft: 2\.50 s at 40 km/h\s+\*\s+Splits\s+\*\s+\S+ \S+ 0-30 km/h: 2\.10 s", car.Send("tap Dyno") + car.SendThenWaitFor("tap Details", "Splits"));
        car.Send("back");
        // Disposing the screen and starting a fresh app checks that the split survives a restart.
        car.App.Screen.Dispose();
        using var again = TextScreen.Start(MauiProgram.CreateMauiApp);
        Assert.Equal(["0-30 km/h"], again.Services.GetRequiredService<QuarterMileDetailsViewModel>().SpeedSplits.Values.Select(s => s.Name));
    }

    [Fact]
    public void Monitoring_stops_only_when_the_performance_pages_are_left()
    {
        using var car = new CarSession();
        var performance = car.Get<PerformanceViewModel>();
        car.Send("tap Dyno", "tap 60 ft", "tap Start");
        Assert.True(SpinWait.SpinUntil(() => performance.IsMonitoring, 5000));
        car.SendThenWaitFor("tap Details", "[Details]", shown: false);
        car.Send("back");
        // Details is still a performance page, so monitoring continues after returning.
        Assert.True(performance.IsMonitoring);
        // While this command is set, leaving to the home screen keeps monitoring running.
        performance.CurrentOBDCommand = new SetPIDMonitoringPermissionsCommand { IsActive = true };
        Assert.Contains("== OBD Fusion ==", car.Send("back"));
        Assert.True(performance.IsMonitoring);
        performance.CurrentOBDCommand = null;
        // Once the command is cleared, leaving Dyno stops monitoring.
        car.Send("tap Dyno", "back");
        Assert.False(performance.IsMonitoring);
    }

    [Fact]
    public async Task Runs_start_from_standstill_and_interpolate_the_distances()
    {
        var units = new UnitSystemProvider();
        var tool = new ScanTool(new ScanToolSettings { ConnectionType = ConnectionType.Simulated }, units);
        using var monitor = new PIDMonitor(tool);
        var performance = new PerformanceViewModel(tool, monitor, null!);
        var details = new QuarterMileDetailsViewModel();
        var quarterMile = new QuarterMileViewModel(performance, details, units, new ServiceCollection().BuildServiceProvider());
        var delta = new DeltaSpeedViewModel(performance, units) { FromSpeed = 20, ToSpeed = 40 };
        await quarterMile.StartCommand.ExecuteAsync(null);
        // Starting with no distance selected only sets this status.
        Assert.Equal("Pick a distance first.", quarterMile.Status);
        quarterMile.DistanceIntervals[0].IsSelected = true;
        await quarterMile.StartCommand.ExecuteAsync(null);
        await delta.StartCommand.ExecuteAsync(null);
        var t = DateTime.UtcNow;
        // The 30 km/h at 0 s is not a standstill, so runs begin at the 0 km/h reading at 1 s.
        foreach (var (s, kmh) in new[] { (0, 30.0), (1, 0), (2, 36), (3, 36), (4, 36), (5, 44) })
        {
            quarterMile.AddSpeed(t.AddSeconds(s), kmh);
            delta.AddSpeed(t.AddSeconds(s), kmh);
        }

        var interval = Assert.Single(details.DistanceIntervals.Values);
        // From 1 s, 0 to 36 km/h (10 m/s) covers 5 m and the next second 10 m, leaving 3.288 of
        // 18.288 m (60 ft) at 10 m/s, which is 0.3288 s, so 2.3288 s in total.
        Assert.Equal((2.3288, "36 km/h"), (Math.Round(interval.Seconds, 4), interval.Speed));
        // Only 0-30 km/h is reached, at 1 + 30/36 s, so it is the only split recorded.
        Assert.Equal(["0-30 km/h"], details.SpeedSplits.Values.Select(s => s.Name));
        // Speed passes 20 km/h at 1 + 20/36 s and 40 km/h at 4 + 4/8 s, which are 2.94 s apart.
        Assert.Equal("20-40 km/h: 2.94 s", delta.Status);
    }
}
