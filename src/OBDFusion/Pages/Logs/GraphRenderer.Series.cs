/*
 * Builds a single chart in the grid given to the constructor from graph settings and recorded
 * series. CreateGraphs clears the grid first, then CreateAllGraphSeries adds one line series for
 * each requested key that exists in the records. Series that share a unit category share one Y
 * axis, and each series gets a legend label whose color cycles through GraphColors.All by series
 * index. Only cell (0, 0) of the row/column dictionaries is filled, so every series lands on one
 * chart with one legend below it.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Text;
using OBDFusion.Styles;
using OCTech.AppCore.Resources;
using OCTech.Graphing;
using OCTech.OBD2.Units;
using OCTech.Utilities.Settings;
using Syncfusion.Maui.Toolkit.Charts;

namespace OBDFusion.Pages.Logs;

internal sealed partial class GraphRenderer : IGraphRenderer
{
    public GraphRenderer(Grid grid)
    {
        this.grid = grid;
    }

    public void CreateGraphs(GraphSettings settings, GraphCollection records)
    {
        Dictionary<GraphRowColumn, CartesianChart> charts = [];
        Dictionary<GraphRowColumn, FlexLayout> legends = [];

        // Clearing first means repeated calls replace the previous chart and legend instead of
        // stacking them.
        ResetGraphLayout(settings);
        CreateAllGraphSeries(settings, records, charts, legends);
    }

    private void ResetGraphLayout(GraphSettings settings)
    {
        grid.Clear();
    }

    private void CreateAllGraphSeries(GraphSettings settings, GraphCollection records, Dictionary<GraphRowColumn, CartesianChart> charts, Dictionary<GraphRowColumn, FlexLayout> legends)
    {
        var cell = new GraphRowColumn(0, 0);
        var chart = charts[cell] = new CartesianChart();
        var legend = legends[cell] = new FlexLayout();
        var colors = GraphColors.All;
        // Keys missing from the records are skipped, and series keep the order of
        // settings.SeriesKeys; a key listed twice is plotted twice.
        foreach (var series in settings.SeriesKeys.Where(records.Series.ContainsKey).Select(k => records.Series[k]))
        {
            // A new axis is added only for a unit category not yet present. For example, two
            // temperature series and one speed series produce two Y axes. The settings object
            // itself is passed as the axis range source.
            if (!chart.YAxes.OfType<DataAxis>().Any(a => a.UnitCategory == series.Unit.Category))
            {
                chart.AddYAxis(new DataAxis(settings, settings.YAxisScaling, series.Unit.Category));
            }

            chart.Series.Add(new GraphDataLineSeries { ItemsSource = series.Points, XBindingPath = nameof(GraphPoint.Time), YBindingPath = nameof(GraphPoint.Value), Label = series.Description });
            // The color index is the position of the series just added, wrapped by the palette
            // length, so with N colors the series at index N reuses the first color again.
            AddSeriesToLegend(settings, legend, colors[(chart.Series.Count - 1) % colors.Length], series.Description);
        }

        // Runs once, after every series and axis has been added to the chart.
        chart.SynchronizeYAxes();
        grid.Add(chart);
        // Grid.Add takes column then row, so the legend sits in column 0, row 1, beneath the
        // chart.
        grid.Add(legend, 0, 1);
    }

    private static void AddSeriesToLegend(GraphSettings settings, FlexLayout legend, Color color, string description)
    {
        legend.Add(new Label
        {
            Text = description,
            TextColor = color,
            Margin = new Thickness(5, 0),
        });
    }

    /// <summary>
    /// Line series with tooltips enabled, a fixed brush palette and a tooltip drawn as grey
    /// centered text inside a black rounded border.
    /// </summary>
    private sealed class GraphDataLineSeries : FastLineSeries
    {
        public GraphDataLineSeries()
        {
            EnableTooltip = true;
            PaletteBrushes =
            [
                new SolidColorBrush(GraphColors.CarbonBlack),
                new SolidColorBrush(GraphColors.EngInRed),
                new SolidColorBrush(GraphColors.DesignerBlue),
                new SolidColorBrush(GraphColors.IntakeAirTemperatureGreen),
                new SolidColorBrush(GraphColors.CoolantTemperatureRed),
                new SolidColorBrush(GraphColors.ThrottleAngle),
                new SolidColorBrush(GraphColors.EngineLoadPurple),
                new SolidColorBrush(GraphColors.EngineSpeedPink),
                new SolidColorBrush(GraphColors.EngineCoolantTempBrightyellow),
                new SolidColorBrush(GraphColors.FuelPressureGreenyellow),
                new SolidColorBrush(GraphColors.IntakeManifoldPressureYellow),
                new SolidColorBrush(GraphColors.AbsoluteThrottlePositionOrangeWebsafe),
            ];
            TooltipTemplate = new DataTemplate(() =>
            {
                var tooltipLabel = new Label()
                {
                    TextColor = Colors.Grey,
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // The tooltip's binding context is the chart's tooltip info, so the label shows
                // its Text.
                tooltipLabel.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, nameof(TooltipInfo.Text));

                return new Border()
                {
                    StrokeShape = new RoundRectangle
                    {
                        CornerRadius = 5
                    },
                    Stroke = Colors.Black,
                    StrokeThickness = 2,
                    Content = tooltipLabel,
                };
            });
        }
    }

    /// <summary>
    /// Numeric Y axis tagged with one unit category. Min and max are read from the range source on
    /// every access, so they follow later changes to it, while the scaling mode is fixed when the
    /// axis is built.
    /// </summary>
    private sealed class DataAxis(IYAxisRange yAxisRange, AxisScaling yAxisScaling, UnitCategory category) : NumericalAxis, IYAxisRange
    {
        private readonly IYAxisRange yAxisRange = yAxisRange;
        private readonly AxisScaling yAxisScaling = yAxisScaling;
        private readonly UnitCategory category = category;

        public UnitCategory UnitCategory => category;

        public bool UsesManualScaling => yAxisScaling == AxisScaling.Manual;

        public bool UsesAutomaticScaling => yAxisScaling == AxisScaling.Automatic;

        public double YAxisMin => yAxisRange.YAxisMin;

        public double YAxisMax => yAxisRange.YAxisMax;
    }

    public void PrepareForStart(GraphCollection records)
    {
    }

    public void NotifyFrameComplete()
    {
    }

    public void EnableZoomingAndPanning()
    {
    }

    public void DisableZoomingAndPanning()
    {
    }

    private void LabelMaxVisibleRangeChanged()
    {
    }
}
