/*
 * Loads a data log or a CSV log into a GraphCollection and hands it to the GraphConfiguration that
 * the view draws. Two dialog view models support editing the grid layout and choosing series.
 * GraphsViewModel keeps one mixed list of both file kinds, shown by their ToString text. Choosing
 * an index loads that file and rebuilds all records, with time in seconds since the first reading.
 * The edit, move and configure commands open dialogs through the navigation service and then call
 * Redraw, which pulses LayoutRefreshRequired so the view lays itself out again.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Graphing;
using OCTech.Utilities.Logging;
using OCTech.Utilities.Logging.Csv;
using OCTech.Utilities.Logging.Data;

namespace OCTech.Mvvm.ViewModels.Logs.Graphing;

public sealed class GraphsViewModel : ObservableObject
{
    readonly LoggingManager loggingManager;
    readonly IServiceProvider services;
    /// <summary>
    /// Holds DataLogFileMetadata and CSVLogDisplayItem objects in the same order as LogFileNames,
    /// so one index means the same file in both.
    /// </summary>
    List<object> files = [];
    int selectedIndex = -1;

    public GraphsViewModel(LoggingManager loggingManager, IServiceProvider services)
    {
        this.loggingManager = loggingManager;
        this.services = services;
        EditGraphCommand = new AsyncRelayCommand<GraphSection>(async section =>
        {
            if (await Navigation.ShowEditGraph(GraphConfiguration, section!.Settings))
            {
                // Copies the edited settings from the GraphSettings of the
                // GraphConfigurationViewModel resolved from the service provider, then marks only
                // this section for redraw.
                section.Settings.CopyFrom(services.GetRequiredService<GraphConfigurationViewModel>().GraphSettings);
                section.RequiresRedraw = true;
                Redraw();
            }
        });
        MoveGraphCommand = new RelayCommand<GraphSection>(section =>
        {
            // Swaps the section with the next one by Zindex, wrapping around, e.g. with three
            // sections the last one swaps with the first.
            var sections = GraphConfiguration.GraphSections.OrderBy(s => s.Zindex).ToList();
            GraphConfiguration.Swap(section!, sections[(sections.IndexOf(section!) + 1) % sections.Count]);
            Redraw();
        });
        ConfigureCommand = new AsyncRelayCommand(async () =>
        {
            if (await Navigation.ShowGraphConfiguration(GraphConfiguration, 1))
            {
                GraphConfiguration.Arrange();
                Redraw();
            }
        });
    }

    public GraphConfiguration GraphConfiguration { get; } = new();

    public ObservableCollection<string> LogFileNames { get; } = [];

    public int SelectedIndex
    {
        get => selectedIndex;
        set
        {
            // Loads only when the index really changes and points into the list; -1 or an
            // out-of-range value is just stored.
            if (SetProperty(ref selectedIndex, value) && value >= 0 && value < files.Count)
            {
                Load(files[value]);
            }
        }
    }

    public bool LayoutRefreshRequired { get; private set; }

    public ICommand EditGraphCommand { get; }

    public ICommand MoveGraphCommand { get; }

    public ICommand ConfigureCommand { get; }

    ILogNavigation Navigation => services.GetRequiredService<INavigationService>().Log;

    public void Refresh()
    {
        files = [.. loggingManager.DataLogFiles, .. loggingManager.CsvLogFiles];
        LogFileNames.Clear();
        files.ForEach(f => LogFileNames.Add(f.ToString()!));
    }

    public void SelectLogFile(string name)
    {
        Refresh();
        // Sets the field through SetProperty instead of the SelectedIndex setter, so the change is
        // still announced but Load runs exactly once below, even when the name is not found and
        // the graph is cleared.
        SetProperty(ref selectedIndex, files.FindIndex(f => f.ToString() == name), nameof(SelectedIndex));
        Load(selectedIndex >= 0 ? files[selectedIndex] : null);
    }

    void Load(object? file)
    {
        var records = new GraphCollection();
        if (file is DataLogFileMetadata data)
        {
            foreach (var entry in data.Entries)
            {
                // Leaves out LAT and LON readings; x is the number of seconds since the file's
                // first entry.
                foreach (var item in data.Items.Where(i => entry.V.ContainsKey(i.Key) && i.Key is not ("LAT" or "LON")))
                {
                    records.Add(item.Key, item.Name, item.Unit, (entry.T - data.Entries[0].T).TotalSeconds, entry.V[item.Key]);
                }
            }
        }
        else if (file is CSVLogDisplayItem csv)
        {
            var (columns, rows) = csv.Read();
            foreach (var row in rows)
            {
                // Column 0 holds the timestamp and the last two columns are not graphed, so values
                // come from columns 1 to Length - 3, and a short row stops at its own length.
                for (int i = 1; i < columns.Length - 2 && i < row.Length; i++)
                {
                    // Splits a header like "Speed (km/h)" at the last " (" into the name "Speed"
                    // and the unit "km/h", dropping the final character; a header without " ("
                    // becomes the name, with an empty unit.
                    var unitAt = columns[i].LastIndexOf(" (", StringComparison.Ordinal);
                    // Skips cells that are not invariant-culture numbers; time is measured from
                    // the first row's timestamp.
                    if (double.TryParse(row[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                    {
                        records.Add(columns[i], unitAt < 0 ? columns[i] : columns[i][..unitAt], unitAt < 0 ? string.Empty : columns[i][(unitAt + 2)..^1],
                            (DateTime.Parse(row[0], CultureInfo.InvariantCulture) - DateTime.Parse(rows[0][0], CultureInfo.InvariantCulture)).TotalSeconds, value);
                    }
                }
            }
        }

        // Clears existing sections on every load, including a null file, which leaves empty
        // records.
        GraphConfiguration.GraphSections.Clear();
        GraphConfiguration.Records = records;
        Redraw();
    }

    void Redraw()
    {
        OnPropertyChanged(nameof(GraphConfiguration));
        // Sets the flag to false and then to true, notifying each time, so a listener sees a
        // change to true even when the flag was already true.
        LayoutRefreshRequired = false;
        OnPropertyChanged(nameof(LayoutRefreshRequired));
        LayoutRefreshRequired = true;
        OnPropertyChanged(nameof(LayoutRefreshRequired));
    }
}

public sealed class EditGraphViewModel : IClosable<ClosedEventArgs>
{
    public event EventHandler<ClosedEventArgs>? Closed;

    public GraphConfiguration GraphConfiguration { get; } = new();

    public bool GraphConfigurationSubmited { get; private set; }

    public double NumberOfRows
    {
        get => GraphConfiguration.NumberOfRows;
        // Truncates the slider value and clamps it, e.g. 2.7 gives 2 rows and 6 gives 4.
        set => GraphConfiguration.NumberOfRows = Math.Clamp((int)value, 1, 4);
    }

    public double NumberOfColumns
    {
        get => GraphConfiguration.NumberOfColumns;
        // Same rule as for rows, but with at most two columns.
        set => GraphConfiguration.NumberOfColumns = Math.Clamp((int)value, 1, 2);
    }

    public ICommand SubmitCommand => new RelayCommand(() =>
    {
        // Set before Closed is raised, so a handler already sees the submitted state.
        GraphConfigurationSubmited = true;
        Closed?.Invoke(this, new ClosedEventArgs(true));
    });
}

public sealed class GraphConfigurationViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    public event EventHandler<ClosedEventArgs>? Closed;

    public GraphConfiguration GraphConfiguration { get; } = new();

    public GraphSettings GraphSettings { get; } = new();

    public IReadOnlyList<string> Series => GraphConfiguration.Records?.Series
        .Select(s => (GraphSettings.SeriesKeys.Contains(s.Key) ? "[x] " : "[ ] ") + s.Value.Description).ToList() ?? [];

    public ICommand SaveCommand => new RelayCommand(() => Closed?.Invoke(this, new ClosedEventArgs(true)));

    public ICommand ToggleSeriesCommand => new RelayCommand<string>(line =>
    {
        // Finds the series whose description ends the tapped line; with no match the default entry
        // yields a null key and nothing changes.
        var key = GraphConfiguration.Records?.Series.FirstOrDefault(s => line!.EndsWith(s.Value.Description, StringComparison.Ordinal)).Key;
        // Remove returns false when the key was not selected, and the key is then added, which
        // makes this a toggle.
        if (key != null && !GraphSettings.SeriesKeys.Remove(key))
        {
            GraphSettings.SeriesKeys.Add(key);
        }

        OnPropertyChanged(nameof(Series));
    });
}
