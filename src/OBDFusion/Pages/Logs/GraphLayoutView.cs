/*
 * Each bindable property's change callback copies the new value into a field of the view. arrange
 * then builds a fresh Grid from the graph configuration's sections. Each GraphBorder gets a drag
 * and a drop recognizer the first time it is arranged. GraphBorder renders a section's records and
 * adds edit and move buttons that pass the section to the commands.
 */
using System.Windows.Input;
using OCTech.Graphing;

namespace OBDFusion.Pages.Logs;

public sealed partial class GraphLayoutView
{
    public static readonly BindableProperty NumberOfRowsProperty = Create(nameof(NumberOfRows), typeof(int), OnNumberOfRowsChanged);
    public static readonly BindableProperty NumberOfColumnsProperty = Create(nameof(NumberOfColumns), typeof(int), OnNumberOfColumnsChanged);
    public static readonly BindableProperty GraphConfigurationProperty = Create(nameof(GraphConfiguration), typeof(GraphConfiguration), (b, o, n) => ((GraphLayoutView)b).graphConfiguration = (GraphConfiguration)n);
    public static readonly BindableProperty EditGraphCommandProperty = Create(nameof(EditGraphCommand), typeof(ICommand), (b, o, n) => ((GraphLayoutView)b).editGraphCommand = (ICommand)n);
    public static readonly BindableProperty MoveGraphCommandProperty = Create(nameof(MoveGraphCommand), typeof(ICommand), (b, o, n) => ((GraphLayoutView)b).moveGraphCommand = (ICommand)n);
    public static readonly BindableProperty LayoutRefreshRequiredProperty = Create(nameof(LayoutRefreshRequired), typeof(bool), OnLayoutRefreshRequired);

    /// <summary>
    /// The default is the type's default value for value types (0 for int, false for bool) and null
    /// otherwise.
    /// </summary>
    static BindableProperty Create(string name, Type type, BindingPropertyChangedDelegate changed) =>
        BindableProperty.Create(name, type, typeof(GraphLayoutView), type.IsValueType ? Activator.CreateInstance(type) : null, propertyChanged: changed);

    void arrange()
    {
        var grid = new Grid();
        foreach (var section in graphConfiguration.GraphSections)
        {
            // The Count of 0 check means the recognizers are added only on the first arrange, so
            // later arranges do not stack duplicate drag and drop handlers.
            if (section.View is GraphBorder { GestureRecognizers.Count: 0 } border)
            {
                var drag = new DragGestureRecognizer();
                drag.DragStarting += DragGesture_DragStarting;
                var drop = new DropGestureRecognizer();
                drop.Drop += DropGesture_Drop;
                border.GestureRecognizers.Add(drag);
                border.GestureRecognizers.Add(drop);
            }

            (section.View?.Parent as Grid)?.Remove(section.View);
            // A view can have only one parent, which is why it is first removed from its old grid.
            // The column is Zindex mod columns and the row is Zindex div columns: with 3 columns,
            // Zindex 4 goes to column 1, row 1. With 0 columns the divisor becomes 1, so all
            // graphs fall into column 0, one per row.
            grid.Add(section.View, section.Zindex % Math.Max(1, columnCount), section.Zindex / Math.Max(1, columnCount));
        }

        // Replacing Content swaps the old grid out for the new one in a single step.
        Content = grid;
    }
}

/// <summary>
/// One graph of the layout, drawn by a <see cref="GraphRenderer"/>, with its edit and move buttons.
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
            // With no records the chart stays an empty grid.
            new GraphRenderer(chart).CreateGraphs(section.Settings, section.Records);
        }

        // The labels are 1-based, so Zindex 0 shows as Edit graph 1. CommandParameter tells the
        // command which section was chosen.
        Content = new VerticalStackLayout
        {
            chart,
            new HorizontalStackLayout
            {
                new Button { Text = $"Edit graph {section.Zindex + 1}", Command = editGraphCommand, CommandParameter = section },
                new Button { Text = $"Move graph {section.Zindex + 1}", Command = moveGraphCommand, CommandParameter = section },
            },
        };
    }
}
