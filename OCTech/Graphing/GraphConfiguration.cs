/*
 * Graph layout model. A rows-by-columns grid of sections, each holding settings for which recorded
 * series to draw. Assigning Records calls Arrange, which trims or fills the sections to match the
 * grid and hands every section the shared records.
 */
using OCTech.OBD2.Units;

namespace OCTech.Graphing;

public class GraphConfiguration
{
    GraphCollection? records;

    public int NumberOfRows { get; set; } = 2;

    public int NumberOfColumns { get; set; } = 1;

    public List<GraphSection> GraphSections { get; } = [];

    public GraphCollection? Records
    {
        get => records;
        // Any assignment, including the same value or null, rearranges the sections and marks them
        // all for redraw.
        set
        {
            records = value;
            Arrange();
        }
    }

    public virtual void CopyFrom(GraphConfiguration configuration)
    {
        NumberOfRows = configuration.NumberOfRows;
        NumberOfColumns = configuration.NumberOfColumns;
        GraphSections.Clear();
        // Each section is a new object, but its Settings reference is shared with the source
        // configuration.
        GraphSections.AddRange(configuration.GraphSections.Select(s => new GraphSection { Zindex = s.Zindex, Settings = s.Settings }));
        Records = configuration.Records;
    }

    /// <summary>
    /// Swaps only the z-indexes, so two sections trade grid positions, and both are marked for
    /// redraw.
    /// </summary>
    public void Swap(GraphSection a, GraphSection b)
    {
        (a.Zindex, b.Zindex) = (b.Zindex, a.Zindex);
        a.RequiresRedraw = b.RequiresRedraw = true;
    }

    public void Arrange()
    {
        // Rows and columns are each clamped to at least 1; for example, 2 rows by 1 column gives 2
        // cells and 0 by 3 gives 3.
        int cells = Math.Max(1, NumberOfRows) * Math.Max(1, NumberOfColumns);
        // Sections whose z-index no longer fits the grid are dropped.
        GraphSections.RemoveAll(s => s.Zindex >= cells);
        // New sections continue from the current count. Each one takes the first series key that
        // no section uses yet. With series A and B and an empty list, 2 cells produce section 0
        // with A and section 1 with B; a third cell would get no keys.
        for (int i = GraphSections.Count; i < cells; i++)
        {
            var key = records?.Series.Keys.FirstOrDefault(k => GraphSections.All(s => !s.Settings.SeriesKeys.Contains(k)));
            GraphSections.Add(new GraphSection { Zindex = i, Settings = new GraphSettings { SeriesKeys = key == null ? [] : [key] } });
        }

        // Every section, old or new, gets the same records and is flagged for redraw.
        GraphSections.ForEach(s =>
        {
            s.Records = records;
            s.RequiresRedraw = true;
        });
    }
}

public sealed class GraphSection
{
    public int Zindex { get; set; }

    public GraphSettings Settings { get; set; } = new();

    public GraphCollection? Records { get; set; }

    public View? View { get; set; }

    public bool RequiresRedraw { get; set; }
}

public enum AxisScaling { Automatic, Manual }

public interface IYAxisRange
{
    double YAxisMin { get; }

    double YAxisMax { get; }
}

public readonly record struct GraphRowColumn(int Row, int Column);

public class GraphSettings : IYAxisRange
{
    public List<string> SeriesKeys { get; set; } = [];

    public AxisScaling YAxisScaling { get; set; }

    public double YAxisMin { get; set; }

    public double YAxisMax { get; set; } = 100;

    /// <summary>
    /// Copies the key list into a new list, so later edits to either object's list do not affect
    /// the other.
    /// </summary>
    public virtual void CopyFrom(GraphSettings settings)
    {
        SeriesKeys = [.. settings.SeriesKeys];
        YAxisScaling = settings.YAxisScaling;
        YAxisMin = settings.YAxisMin;
        YAxisMax = settings.YAxisMax;
    }
}

public sealed class GraphCollection
{
    public Dictionary<string, GraphSeries> Series { get; } = [];

    /// <summary>
    /// Creates the series on the first point for a key, using that call's name and unit. Later
    /// calls for the same key only add points.
    /// </summary>
    public void Add(string key, string name, string unit, double seconds, double value)
    {
        if (!Series.TryGetValue(key, out var series))
        {
            Series[key] = series = new GraphSeries(name, Unit.FromSymbol(unit));
        }

        series.Points.Add(new GraphPoint(seconds, value));
    }
}

public sealed record GraphSeries(string Name, Unit Unit)
{
    public List<GraphPoint> Points { get; } = [];

    /// <summary>
    /// The unit symbol is appended in parentheses only when it is not empty, for example "Speed
    /// (km/h)".
    /// </summary>
    public string Description => Unit.Symbol.Length == 0 ? Name : $"{Name} ({Unit.Symbol})";
}

public sealed record GraphPoint(double Time, double Value);

public interface IGraphRenderer
{
    void CreateGraphs(GraphSettings settings, GraphCollection records);

    void PrepareForStart(GraphCollection records);

    void NotifyFrameComplete();

    void EnableZoomingAndPanning();

    void DisableZoomingAndPanning();
}
