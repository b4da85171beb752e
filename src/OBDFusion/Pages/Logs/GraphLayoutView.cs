using System.Windows.Input;
using OCTech.Graphing;

namespace OBDFusion.Pages.Logs
{
    public sealed partial class GraphLayoutView
    {
        public static readonly BindableProperty NumberOfRowsProperty =
            BindableProperty.Create(nameof(NumberOfRows), typeof(int), typeof(GraphLayoutView), 1, propertyChanged: OnNumberOfRowsChanged);

        public static readonly BindableProperty NumberOfColumnsProperty =
            BindableProperty.Create(nameof(NumberOfColumns), typeof(int), typeof(GraphLayoutView), 1, propertyChanged: OnNumberOfColumnsChanged);

        public static readonly BindableProperty GraphConfigurationProperty = BindableProperty.Create(nameof(GraphConfiguration), typeof(GraphConfiguration), typeof(GraphLayoutView),
            propertyChanged: (b, o, n) => ((GraphLayoutView)b).graphConfiguration = (GraphConfiguration)n);

        public static readonly BindableProperty EditGraphCommandProperty = BindableProperty.Create(nameof(EditGraphCommand), typeof(ICommand), typeof(GraphLayoutView),
            propertyChanged: (b, o, n) => ((GraphLayoutView)b).editGraphCommand = (ICommand)n);

        public static readonly BindableProperty MoveGraphCommandProperty = BindableProperty.Create(nameof(MoveGraphCommand), typeof(ICommand), typeof(GraphLayoutView),
            propertyChanged: (b, o, n) => ((GraphLayoutView)b).moveGraphCommand = (ICommand)n);

        public static readonly BindableProperty LayoutRefreshRequiredProperty =
            BindableProperty.Create(nameof(LayoutRefreshRequired), typeof(bool), typeof(GraphLayoutView), false, propertyChanged: OnLayoutRefreshRequired);

        void arrange()
        {
            var grid = new Grid();
            foreach (var section in graphConfiguration.GraphSections)
            {
                if (section.View is GraphBorder border && border.GestureRecognizers.Count == 0)
                {
                    var drag = new DragGestureRecognizer();
                    drag.DragStarting += DragGesture_DragStarting;
                    var drop = new DropGestureRecognizer();
                    drop.Drop += DropGesture_Drop;
                    border.GestureRecognizers.Add(drag);
                    border.GestureRecognizers.Add(drop);
                }

                (section.View?.Parent as Grid)?.Remove(section.View);
                grid.Add(section.View, section.Zindex % Math.Max(1, columnCount), section.Zindex / Math.Max(1, columnCount));
            }

            Content = grid;
        }
    }

    /// <summary>
    /// One graph of the layout, with its edit and move buttons.
    /// </summary>
    public sealed class GraphBorder : Border
    {
        internal readonly GraphSection graphSection;

        public GraphBorder(GraphSection section, ICommand editGraphCommand, ICommand moveGraphCommand)
        {
            graphSection = section;
            var chart = new Grid();
            if (section.Records != null)
            {
                new GraphRenderer(chart).CreateGraphs(section.Settings, section.Records);
            }

            Content = new VerticalStackLayout
            {
                Children =
                {
                    chart,
                    new HorizontalStackLayout
                    {
                        Children =
                        {
                            new Button { Text = $"Edit graph {section.Zindex + 1}", Command = editGraphCommand, CommandParameter = section },
                            new Button { Text = $"Move graph {section.Zindex + 1}", Command = moveGraphCommand, CommandParameter = section },
                        },
                    },
                },
            };
        }
    }
}
