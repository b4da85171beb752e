using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Text;
using OBDFusion.Styles;
using OCTech.AppCore.Resources;
using OCTech.Graphing;
using OCTech.OBD2.Units;
using OCTech.Utilities.Settings;
using Syncfusion.Maui.Toolkit.Charts;

namespace OBDFusion.Pages.Logs;

internal sealed class GraphRenderer : IGraphRenderer
{
    public GraphRenderer(Grid grid)
    {
    }

    public void CreateGraphs(GraphSettings settings, GraphCollection records)
    {
        Dictionary<GraphRowColumn, CartesianChart> charts = [];
        Dictionary<GraphRowColumn, FlexLayout> legends = [];

        ResetGraphLayout(settings);
        CreateAllGraphSeries(settings, records, charts, legends);
    }

    private void ResetGraphLayout(GraphSettings settings)
    {
    }

    private void CreateAllGraphSeries(GraphSettings settings, GraphCollection records, Dictionary<GraphRowColumn, CartesianChart> charts, Dictionary<GraphRowColumn, FlexLayout> legends)
    {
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
                tooltipLabel.SetBinding(Label.TextProperty, nameof(TooltipInfo.Text));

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
