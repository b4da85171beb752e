/*
 * Exercises data logging end to end. A simulated drive through CarSession.DriveAsync fills CSV and
 * .obdlog files, which the Data Logging screens list, show in detail, rename, delete, play back
 * and graph. LoggingManager is read directly to reach the files behind the screens, and the
 * IPIDMonitor event is observed during playback. One test checks GraphConfiguration layout on its
 * own, and one seeds broken and empty log files to see how the list and the player treat them.
 */
using OCTech.Graphing;
using OCTech.Utilities.Logging;
using OCTech.Utilities.Services;

namespace OBDFusion.Tests;

public sealed class LogsJobTests
{
    [Fact]
    public async Task Logs_record_while_connected_and_list_with_the_messages()
    {
        using var car = new CarSession();
        await car.DriveAsync(2);
        var screen = car.Send("tap Data Logging");
        Assert.Contains("== Logs ==", screen);
        // Each drive writes both a .csv and an .obdlog file, so the list is matched for both
        // extensions.
        Assert.Matches(@"OBDLog_[\d_-]+\.csv", screen);
        Assert.Matches(@"OBDLog_[\d_-]+\.obdlog", screen);
        var (columns, rows) = car.Get<LoggingManager>().CsvLogFiles[0].Read();
        // The CSV header has a fixed order: time, then five OBD values with their units, then the
        // GPS position.
        Assert.Equal(["Time", "Engine speed (rpm)", "Vehicle speed (km/h)", "Engine coolant temperature (°C)", "Calculated engine load (%)", "Engine fuel rate (L/h)", "Latitude (°)", "Longitude (°)"], columns);
        Assert.True(rows.Count > 5);
        Assert.Contains("Connected to Chevrolet", car.Send("tap Messages"));
    }

    [Fact]
    public async Task Csv_details_show_min_max_and_rename_and_delete_the_file()
    {
        using var car = new CarSession();
        await car.DriveAsync(1.5);
        var file = car.Get<LoggingManager>().CsvLogFiles[0];
        car.Send("tap Data Logging", "tap Graphs", "set Log file 1", "tap Log Files");
        Assert.Matches(@"Engine coolant temperature \(°C\): min \d+, max \d+", car.SendThenWaitFor("tap .csv", "Engine coolant temperature (°C): min"));
        // A slash cannot appear in a file name, so Rename must refuse with a message, and OK
        // dismisses it before a valid name is typed.
        car.Send("type File name bad/name");
        Assert.Contains("\"bad/name\" cannot be used as a file name.", car.Send("tap Rename"));
        car.Send("tap OK", "type File name Drive 1", "tap Rename");
        // Renaming keeps the folder and the .csv extension and replaces only the base name.
        var renamed = Path.Combine(Path.GetDirectoryName(file.FullPath)!, "Drive 1.csv");
        Assert.True(File.Exists(renamed));
        // After Delete the detail page is gone, so no point counts remain on screen, and the file
        // is removed from disk.
        Assert.DoesNotContain("points", car.SendThenWaitFor("tap Delete", "[Rename]", shown: false));
        Assert.False(File.Exists(renamed));
    }

    [Fact]
    public async Task Data_log_details_page_through_the_items()
    {
        using var car = new CarSession();
        await car.DriveAsync(1.5);
        car.Send("tap Data Logging");
        // The first page of an .obdlog detail gives the item count; Right moves to per-item
        // statistics and Left goes back.
        car.SendThenWaitFor("tap .obdlog", "readings of 5 items");
        var screen = car.Send("tap Right");
        Assert.Matches(@"Engine speed \(rpm\): min [\d.]+, max [\d.]+", screen);
        // The page after the summary shows engine speed, so the speed item's km/h must not appear.
        Assert.DoesNotContain("km/h", screen);
        Assert.Contains("readings of 5 items", car.Send("tap Left"));
    }

    [Fact]
    public async Task Playback_feeds_the_live_values_and_steps()
    {
        using var car = new CarSession();
        await car.DriveAsync(1.5);
        var played = new List<string>();
        // Collects every PID response the monitor raises, to show that playback feeds the same
        // event as live data.
        car.Get<IPIDMonitor>().NewPIDResponseArrived += (_, e) => played.Add(e.PIDData.ToString());
        car.Send("tap Data Logging");
        var screen = car.Send("tap Play");
        Assert.Contains("1/", screen);
        Assert.Contains("Engine speed: ", screen);
        // The position counter starts at 1/, and >| steps one reading forward to 2/.
        Assert.Contains("2/", car.Send("tap >|"));
        // Tapping the Normal speed button switches playback to 2x.
        Assert.Contains("[2x]", car.Send("tap Normal"));
        Assert.Contains(played, p => p.StartsWith("Engine speed: ", StringComparison.Ordinal));
        Assert.Contains("Maps", car.Send("tap Stop"));
    }

    [Fact]
    public async Task Graphs_draw_the_chosen_log_and_move()
    {
        using var car = new CarSession();
        await car.DriveAsync(1.5);
        var screen = car.Send("tap Data Logging", "tap Graphs", "set Log file 0");
        Assert.Matches(@"Engine speed \(rpm\): \d+ points, x 0 to [\d.]+, y \d+", screen);
        // Sections follow the log's column order, engine speed first; Move graph 1 puts vehicle
        // speed ahead of it.
        Assert.True(screen.IndexOf("Engine speed", StringComparison.Ordinal) < screen.IndexOf("Vehicle speed", StringComparison.Ordinal));
        screen = car.Send("tap Move graph 1");
        Assert.True(screen.IndexOf("Vehicle speed", StringComparison.Ordinal) < screen.IndexOf("Engine speed", StringComparison.Ordinal));
        // Editing turns coolant temperature on and vehicle speed off, so the redrawn section shows
        // only coolant temperature.
        car.Send("tap Edit graph 1", "tap Engine coolant temperature", "tap Vehicle speed", "tap Save");
        screen = car.WaitFor("Engine coolant temperature (°C): ");
        Assert.Matches(@"Engine coolant temperature \(°C\): \d+ points", screen);
        Assert.DoesNotContain("Vehicle speed", screen);
    }

    [Fact]
    public void Graph_layout_gives_each_new_section_the_next_series()
    {
        var records = new GraphCollection();
        records.Add("A", "A", "rpm", 0, 1);
        records.Add("B", "B", "km/h", 0, 1);
        var layout = new GraphConfiguration { NumberOfRows = 3 };
        layout.Records = records;
        // With three rows and two series, each new section takes the next unused series and the
        // third section stays empty.
        Assert.Equal([["A"], ["B"], []], layout.GraphSections.Select(s => s.Settings.SeriesKeys));
        layout.NumberOfRows = 1;
        layout.Arrange();
        // After Arrange, a single row leaves a single section.
        Assert.Single(layout.GraphSections);
    }

    [Fact]
    public void Unreadable_data_logs_are_left_out_and_empty_ones_are_not_played()
    {
        using var car = new CarSession();
        var folder = car.Get<IDirectoryService>().DatabaseDirectory;
        File.WriteAllText(Path.Combine(folder, "broken.obdlog"), "not json");
        File.WriteAllText(Path.Combine(folder, "empty.obdlog"), "[]");
        // Invalid JSON is left out of DataLogFiles, while an empty JSON array is still listed
        // under its base name.
        Assert.Equal(["empty"], car.Get<LoggingManager>().DataLogFiles.Select(f => f.Name));
        car.Send("tap Data Logging");
        // Playing the empty log shows a message naming it instead of starting playback.
        Assert.Contains("empty holds no readings.", car.Send("tap Play"));
    }
}
