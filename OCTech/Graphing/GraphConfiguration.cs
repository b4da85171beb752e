using OCTech.OBD2.Units;

namespace OCTech.Graphing;

/// <summary>
/// The layout of the graphs of a log: rows and columns of sections, each drawing one graph.
/// </summary>
public class GraphConfiguration
{
    GraphCollection? records;

    /// <summary>Gets or sets the number of rows of graphs.</summary>
    public int NumberOfRows { get; set; } = 2;

    /// <summary>Gets or sets the number of columns of graphs.</summary>
    public int NumberOfColumns { get; set; } = 1;

    /// <summary>Gets the sections, one per graph; <see cref="Arrange"/> makes one per cell.</summary>
    public List<GraphSection> GraphSections { get; } = [];

    /// <summary>Gets or sets the log values the graphs draw.</summary>
    public GraphCollection? Records
    {
        get => records;
        set
        {
            records = value;
            Arrange();
        }
    }

    /// <summary>Copies another configuration.</summary>
    public virtual void CopyFrom(GraphConfiguration configuration)
    {
        NumberOfRows = configuration.NumberOfRows;
        NumberOfColumns = configuration.NumberOfColumns;
        GraphSections.Clear();
        GraphSections.AddRange(configuration.GraphSections.Select(s => new GraphSection { Zindex = s.Zindex, Settings = s.Settings }));
        Records = configuration.Records;
    }

    /// <summary>Swaps the places of two sections.</summary>
    public void Swap(GraphSection a, GraphSection b)
    {
        (a.Zindex, b.Zindex) = (b.Zindex, a.Zindex);
        a.RequiresRedraw = b.RequiresRedraw = true;
    }

    /// <summary>Makes one section per cell; a new section draws the next series not drawn yet.</summary>
    public void Arrange()
    {
        int cells = Math.Max(1, NumberOfRows) * Math.Max(1, NumberOfColumns);
        GraphSections.RemoveAll(s => s.Zindex >= cells);
        var keys = records?.Series.Keys.ToList() ?? [];
        for (int i = GraphSections.Count; i < cells; i++)
        {
            var key = keys.FirstOrDefault(k => GraphSections.All(s => !s.Settings.SeriesKeys.Contains(k)));
            GraphSections.Add(new GraphSection { Zindex = i, Settings = new GraphSettings { SeriesKeys = key == null ? [] : [key] } });
        }

        GraphSections.ForEach(s =>
        {
            s.Records = records;
            s.RequiresRedraw = true;
        });
    }
}

/// <summary>
/// One graph of the layout: its place, its settings and the view that draws it.
/// </summary>
public sealed class GraphSection
{
    /// <summary>Gets or sets the graph's place, row by row.</summary>
    public int Zindex { get; set; }

    /// <summary>Gets or sets what the graph draws.</summary>
    public GraphSettings Settings { get; set; } = new();

    /// <summary>Gets or sets the view that draws the graph.</summary>
    public View? View { get; set; }

    /// <summary>Gets or sets the log values the graph draws.</summary>
    public GraphCollection? Records { get; set; }

    /// <summary>Gets or sets a value indicating whether the view must be drawn again.</summary>
    public bool RequiresRedraw { get; set; }
}

/// <summary>How a Y axis is scaled.</summary>
public enum AxisScaling { Automatic, Manual }

/// <summary>The range of a Y axis.</summary>
public interface IYAxisRange
{
    double YAxisMin { get; }

    double YAxisMax { get; }
}

/// <summary>A cell of a graph grid.</summary>
public readonly record struct GraphRowColumn(int Row, int Column);

/// <summary>
/// The settings of one graph: the series it draws and how its Y axes scale.
/// </summary>
public class GraphSettings : IYAxisRange
{
    /// <summary>Gets or sets the keys of the series drawn.</summary>
    public List<string> SeriesKeys { get; set; } = [];

    /// <summary>Gets or sets how the Y axes scale.</summary>
    public AxisScaling YAxisScaling { get; set; }

    /// <inheritdoc />
    public double YAxisMin { get; set; }

    /// <inheritdoc />
    public double YAxisMax { get; set; } = 100;

    /// <summary>Copies other settings.</summary>
    public virtual void CopyFrom(GraphSettings settings)
    {
        SeriesKeys = [.. settings.SeriesKeys];
        YAxisScaling = settings.YAxisScaling;
        YAxisMin = settings.YAxisMin;
        YAxisMax = settings.YAxisMax;
    }
}

/// <summary>
/// The values of a log by series: for each item its name, unit and points (seconds from the start, value).
/// </summary>
public sealed class GraphCollection
{
    /// <summary>Gets the series by key, in log order.</summary>
    public Dictionary<string, GraphSeries> Series { get; } = [];

    /// <summary>Adds a point to a series, making the series on first use.</summary>
    public void Add(string key, string name, string unit, double seconds, double value)
    {
        if (!Series.TryGetValue(key, out var series))
        {
            Series[key] = series = new GraphSeries(name, Unit.FromSymbol(unit));
        }

        series.Points.Add(new GraphPoint(seconds, value));
    }
}

/// <summary>One series of a log.</summary>
public sealed record GraphSeries(string Name, Unit Unit)
{
    /// <summary>Gets the points, oldest first.</summary>
    public List<GraphPoint> Points { get; } = [];

    /// <summary>Gets the title shown in the legend.</summary>
    public string Description => Unit.Symbol.Length == 0 ? Name : $"{Name} ({Unit.Symbol})";
}

/// <summary>A point of a series: seconds from the start of the log and the value.</summary>
public sealed record GraphPoint(double Time, double Value);

/// <summary>
/// Draws graph settings and log values into charts.
/// </summary>
public interface IGraphRenderer
{
    void CreateGraphs(GraphSettings settings, GraphCollection records);

    void PrepareForStart(GraphCollection records);

    void NotifyFrameComplete();

    void EnableZoomingAndPanning();

    void DisableZoomingAndPanning();
}
