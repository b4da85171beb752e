using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Graphing;
using OCTech.Utilities.Logging;
using OCTech.Utilities.Logging.Csv;
using OCTech.Utilities.Logging.Data;

namespace OCTech.Mvvm.ViewModels.Logs.Graphing;

/// <summary>
/// The graphs of a log file: the log chosen, its layout and the commands that edit and move its graphs.
/// </summary>
public sealed class GraphsViewModel : ObservableObject, ILifecycleResponder
{
    readonly LoggingManager loggingManager;
    readonly IServiceProvider services;
    List<object> files = [];
    int selectedIndex = -1;
    bool layoutRefreshRequired;

    /// <summary>
    /// Initializes a new instance of the <see cref="GraphsViewModel"/> class.
    /// </summary>
    public GraphsViewModel(LoggingManager loggingManager, IServiceProvider services)
    {
        this.loggingManager = loggingManager;
        this.services = services;
        EditGraphCommand = new AsyncRelayCommand<GraphSection>(EditGraphAsync);
        MoveGraphCommand = new RelayCommand<GraphSection>(MoveGraph);
        ConfigureCommand = new AsyncRelayCommand(ConfigureAsync);
    }

    /// <summary>Gets the layout of the graphs.</summary>
    public GraphConfiguration GraphConfiguration { get; } = new();

    /// <summary>Gets the names of the log files.</summary>
    public ObservableCollection<string> LogFileNames { get; } = [];

    /// <summary>Gets or sets the index of the log file the graphs draw.</summary>
    public int SelectedIndex
    {
        get => selectedIndex;
        set
        {
            if (SetProperty(ref selectedIndex, value) && value >= 0 && value < files.Count)
            {
                Load(files[value]);
            }
        }
    }

    /// <summary>Gets a value that becomes true when the layout must be drawn again.</summary>
    public bool LayoutRefreshRequired
    {
        get => layoutRefreshRequired;
        private set => SetProperty(ref layoutRefreshRequired, value);
    }

    public ICommand EditGraphCommand { get; }

    public ICommand MoveGraphCommand { get; }

    public ICommand ConfigureCommand { get; }

    /// <summary>Chooses the log file the graphs draw.</summary>
    public void SelectLogFile(string name)
    {
        OnSetup();
        SelectedIndex = files.FindIndex(f => f.ToString() == name);
    }

    void Load(object file)
    {
        var records = new GraphCollection();
        if (file is DataLogFileMetadata data)
        {
            var entries = data.Entries;
            foreach (var entry in entries)
            {
                foreach (var item in data.Items.Where(i => entry.V.ContainsKey(i.Key) && i.Key is not ("LAT" or "LON")))
                {
                    records.Add(item.Key, item.Name, item.Unit, (entry.T - entries[0].T).TotalSeconds, entry.V[item.Key]);
                }
            }
        }
        else if (file is CSVLogDisplayItem csv)
        {
            var (columns, rows) = csv.Read();
            var start = rows.Count > 0 ? DateTime.Parse(rows[0][0], CultureInfo.InvariantCulture) : default;
            foreach (var row in rows)
            {
                for (int i = 1; i < columns.Length - 2 && i < row.Length; i++)
                {
                    if (double.TryParse(row[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                    {
                        var unit = columns[i].EndsWith(')') ? columns[i][(columns[i].LastIndexOf('(') + 1)..^1] : string.Empty;
                        records.Add(columns[i], unit.Length == 0 ? columns[i] : columns[i][..(columns[i].LastIndexOf('(') - 1)], unit,
                            (DateTime.Parse(row[0], CultureInfo.InvariantCulture) - start).TotalSeconds, value);
                    }
                }
            }
        }

        GraphConfiguration.GraphSections.Clear();
        GraphConfiguration.Records = records;
        Refresh();
    }

    void Refresh()
    {
        LayoutRefreshRequired = false;
        LayoutRefreshRequired = true;
    }

    async Task EditGraphAsync(GraphSection? section)
    {
        if (await services.GetRequiredService<INavigationService>().Log.ShowEditGraph(GraphConfiguration, section!.Settings))
        {
            section.Settings.CopyFrom(services.GetRequiredService<GraphConfigurationViewModel>().GraphSettings);
            section.RequiresRedraw = true;
            Refresh();
        }
    }

    void MoveGraph(GraphSection? section)
    {
        var next = GraphConfiguration.GraphSections.OrderBy(s => s.Zindex).SkipWhile(s => s != section).Skip(1).FirstOrDefault()
            ?? GraphConfiguration.GraphSections.OrderBy(s => s.Zindex).First();
        GraphConfiguration.Swap(section!, next);
        Refresh();
    }

    async Task ConfigureAsync()
    {
        if (await services.GetRequiredService<INavigationService>().Log.ShowGraphConfiguration(GraphConfiguration, 1))
        {
            GraphConfiguration.Arrange();
            Refresh();
        }
    }

    /// <inheritdoc />
    public void OnSetup()
    {
        files = [.. loggingManager.DataLogFiles, .. loggingManager.CsvLogFiles];
        LogFileNames.Clear();
        files.ForEach(f => LogFileNames.Add(f.ToString()!));
    }

    /// <inheritdoc />
    public void OnTearDown()
    {
    }

    /// <inheritdoc />
    public void OnFocused()
    {
    }

    /// <inheritdoc />
    public void OnLostFocus()
    {
    }
}

/// <summary>
/// Edits the layout of the graphs: how many rows and columns.
/// </summary>
public sealed class EditGraphViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="EditGraphViewModel"/> class.
    /// </summary>
    public EditGraphViewModel() => SubmitCommand = new RelayCommand(Submit);

    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>Gets the layout being edited.</summary>
    public GraphConfiguration GraphConfiguration { get; } = new();

    /// <summary>Gets a value indicating whether the user saved the layout.</summary>
    public bool GraphConfigurationSubmited { get; private set; }

    /// <summary>Gets or sets the number of rows, 1 to 4.</summary>
    public double NumberOfRows
    {
        get => GraphConfiguration.NumberOfRows;
        set => GraphConfiguration.NumberOfRows = Math.Clamp((int)value, 1, 4);
    }

    /// <summary>Gets or sets the number of columns, 1 to 2.</summary>
    public double NumberOfColumns
    {
        get => GraphConfiguration.NumberOfColumns;
        set => GraphConfiguration.NumberOfColumns = Math.Clamp((int)value, 1, 2);
    }

    public ICommand SubmitCommand { get; }

    void Submit()
    {
        GraphConfigurationSubmited = true;
        Closed?.Invoke(this, new ClosedEventArgs(true));
    }
}

/// <summary>
/// Edits one graph: which series it draws and how its Y axis scales.
/// </summary>
public sealed class GraphConfigurationViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GraphConfigurationViewModel"/> class.
    /// </summary>
    public GraphConfigurationViewModel()
    {
        SaveCommand = new RelayCommand(() => Closed?.Invoke(this, new ClosedEventArgs(true)));
        ToggleSeriesCommand = new RelayCommand<string>(Toggle);
    }

    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>Gets the layout, whose log gives the series.</summary>
    public GraphConfiguration GraphConfiguration { get; } = new();

    /// <summary>Gets the graph's settings being edited.</summary>
    public GraphSettings GraphSettings { get; } = new();

    /// <summary>Gets each series of the log, marked when the graph draws it.</summary>
    public IReadOnlyList<string> Series => GraphConfiguration.Records?.Series
        .Select(s => (GraphSettings.SeriesKeys.Contains(s.Key) ? "[x] " : "[ ] ") + s.Value.Description).ToList() ?? [];

    /// <summary>Gets or sets a value indicating whether the Y axis has the range below instead of fitting the values.</summary>
    public bool IsManualScaling
    {
        get => GraphSettings.YAxisScaling == AxisScaling.Manual;
        set => GraphSettings.YAxisScaling = value ? AxisScaling.Manual : AxisScaling.Automatic;
    }

    /// <summary>Gets or sets the lowest value of a manual Y axis.</summary>
    public string YAxisMin
    {
        get => GraphSettings.YAxisMin.ToString(CultureInfo.CurrentCulture);
        set => GraphSettings.YAxisMin = double.TryParse(value, CultureInfo.CurrentCulture, out var v) ? v : GraphSettings.YAxisMin;
    }

    /// <summary>Gets or sets the highest value of a manual Y axis.</summary>
    public string YAxisMax
    {
        get => GraphSettings.YAxisMax.ToString(CultureInfo.CurrentCulture);
        set => GraphSettings.YAxisMax = double.TryParse(value, CultureInfo.CurrentCulture, out var v) && v > GraphSettings.YAxisMin ? v : GraphSettings.YAxisMax;
    }

    public ICommand SaveCommand { get; }

    public ICommand ToggleSeriesCommand { get; }

    void Toggle(string? line)
    {
        var key = GraphConfiguration.Records?.Series.FirstOrDefault(s => line!.EndsWith(s.Value.Description, StringComparison.Ordinal)).Key;
        if (key != null && !GraphSettings.SeriesKeys.Remove(key))
        {
            GraphSettings.SeriesKeys.Add(key);
        }

        OnPropertyChanged(nameof(Series));
    }
}
