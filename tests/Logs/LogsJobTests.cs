using OBDFusion.Pages.Logs;
using OCTech.Graphing;
using OCTech.Mvvm.ViewModels.Logs;
using OCTech.OBD2;
using OCTech.Utilities.Logging;

namespace OBDFusion.Tests;

public sealed class LogsJobTests
{
    [Fact]
    public async Task Logs_record_while_connected_and_list_with_the_messages()
    {
        using var car = new CarSession();
        await car.DriveAsync(2);
        var screen = car.App.Send("tap Data Logging");
        Assert.Matches(@"OBDLog_[\d_-]+\.csv", screen);
        Assert.Matches(@"OBDLog_[\d_-]+\.obdlog", screen);
        var (columns, rows) = car.Get<LoggingManager>().CsvLogFiles[0].Read();
        Assert.Equal(["Time", "Engine speed (rpm)", "Vehicle speed (km/h)", "Engine coolant temperature (°C)", "Calculated engine load (%)", "Engine fuel rate (L/h)", "Latitude (°)", "Longitude (°)"], columns);
        Assert.True(rows.Count > 5);
        Assert.Contains("Connected to Chevrolet", car.App.Send("tap Messages"));
    }

    [Fact]
    public async Task Csv_details_show_min_max_and_rename_and_delete_the_file()
    {
        using var car = new CarSession();
        await car.DriveAsync(1.5);
        var file = car.Get<LoggingManager>().CsvLogFiles[0];
        var viewModel = car.Get<LogFileDetailsViewModel>();
        viewModel.SetLogFile(file);
        Assert.Matches(@"Engine coolant temperature \(°C\): min 2\d, max 2\d", car.Push(() => new LogFileDetailsPage(viewModel)));
        car.App.Send("type File name bad/name");
        Assert.Contains("\"bad/name\" cannot be used as a file name.", car.App.Send("tap Rename"));
        car.App.Send("tap OK");
        car.App.Send("type File name Drive 1");
        car.App.Send("tap Rename");
        Assert.True(viewModel.DidFileChange && File.Exists(file.FullPath) && file.Name == "Drive 1");
        Assert.Contains("Data Logging", car.App.Send("tap Delete"));
        Assert.False(File.Exists(file.FullPath));
    }

    [Fact]
    public async Task Data_log_details_page_through_the_items()
    {
        using var car = new CarSession();
        await car.DriveAsync(1.5);
        var viewModel = car.Get<DataLogFileDetailsViewModel>();
        viewModel.SetLogFile(car.Get<LoggingManager>().DataLogFiles[0]);
        Assert.Matches(@"readings of 5 items", car.Push(() => new DataLogFileDetailsPage(viewModel)));
        var screen = car.App.Send("tap Right");
        Assert.Matches(@"Engine speed \(rpm\): min [\d.]+, max [\d.]+", screen);
        Assert.DoesNotContain("km/h", screen);
        Assert.Contains("readings of 5 items", car.App.Send("tap Left"));
    }

    [Fact]
    public async Task Playback_feeds_the_live_values_and_steps()
    {
        using var car = new CarSession();
        await car.DriveAsync(1.5);
        var played = new List<string>();
        car.Get<IPIDMonitor>().NewPIDResponseArrived += (_, e) => played.Add(e.PIDData.ToString());
        car.App.Send("tap Data Logging");
        var screen = car.App.Send("tap Play");
        Assert.Contains("1/", screen);
        Assert.Contains("Engine speed: ", screen);
        Assert.Contains("2/", car.App.Send("tap >|"));
        Assert.Contains("[2x]", car.App.Send("tap Normal"));
        Assert.Contains(played, p => p.StartsWith("Engine speed: ", StringComparison.Ordinal));
        Assert.Contains("Maps", car.App.Send("tap Stop"));
    }

    [Fact]
    public async Task Graphs_draw_the_chosen_log_and_move()
    {
        using var car = new CarSession();
        await car.DriveAsync(1.5);
        car.App.Send("tap Data Logging");
        car.App.Send("tap Graphs");
        var screen = car.App.Send("set Log file 0");
        Assert.Matches(@"Engine speed \(rpm\): \d+ points, x 0 to [\d.]+, y \d+", screen);
        Assert.True(screen.IndexOf("Engine speed", StringComparison.Ordinal) < screen.IndexOf("Vehicle speed", StringComparison.Ordinal));
        screen = car.App.Send("tap Move graph 1");
        Assert.True(screen.IndexOf("Vehicle speed", StringComparison.Ordinal) < screen.IndexOf("Engine speed", StringComparison.Ordinal));
    }

    [Fact]
    public void Graph_layout_gives_each_new_section_the_next_series()
    {
        var records = new GraphCollection();
        records.Add("A", "A", "rpm", 0, 1);
        records.Add("B", "B", "km/h", 0, 1);
        var layout = new GraphConfiguration { NumberOfRows = 3 };
        layout.Records = records;
        Assert.Equal([["A"], ["B"], []], layout.GraphSections.Select(s => s.Settings.SeriesKeys));
        layout.NumberOfRows = 1;
        layout.Arrange();
        Assert.Single(layout.GraphSections);
    }

    [Fact]
    public async Task Unreadable_data_logs_are_left_out_and_empty_ones_are_not_played()
    {
        using var car = new CarSession();
        var folder = car.Get<OCTech.Utilities.Services.IDirectoryService>().DatabaseDirectory;
        File.WriteAllText(Path.Combine(folder, "broken.obdlog"), "not json");
        File.WriteAllText(Path.Combine(folder, "empty.obdlog"), "[]");
        Assert.Equal(["empty"], car.Get<LoggingManager>().DataLogFiles.Select(f => f.Name));
        car.App.Send("tap Data Logging");
        Assert.Contains("empty holds no readings.", car.App.Send("tap Play"));
    }
}
