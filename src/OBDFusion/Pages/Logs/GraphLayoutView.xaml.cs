using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using OCTech.Graphing;
using System.Linq;
using System.Windows.Input;

namespace OBDFusion.Pages.Logs
{
    /// <summary>
    /// A reusable layout view that renders graphs in a grid and supports editing,
    /// moving, and refreshing graph sections.
    /// </summary>
    public sealed partial class GraphLayoutView : ContentView
    {
        private int rowCount;
        private int columnCount;
        private GraphConfiguration graphConfiguration;
        private ICommand editGraphCommand;
        private ICommand moveGraphCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphLayoutView"/> class.
        /// </summary>
        public GraphLayoutView()
        {
            // A running activity indicator is shown as content before the XAML is loaded.
            Content = new ActivityIndicator() { IsRunning = true, IsVisible = true, WidthRequest = 100, HeightRequest = 100 };
            InitializeComponent();
        }

        /// <summary>
        /// Sets the number of rows the graph grid should render.
        /// </summary>
        public int NumberOfRows { set => rowCount = value; }
        /// <summary>
        /// Sets the number of columns the graph grid should render.
        /// </summary>
        public int NumberOfColumns { set => columnCount = value; }
        /// <summary>
        /// Sets the graph configuration describing sections and data sources.
        /// </summary>
        public GraphConfiguration GraphConfiguration { set => graphConfiguration = value; }
        /// <summary>
        /// Sets the command invoked when a graph edit is requested.
        /// </summary>
        public ICommand EditGraphCommand { set => editGraphCommand = value; }
        /// <summary>
        /// Sets the command invoked when a graph section should move.
        /// </summary>
        public ICommand MoveGraphCommand { set => moveGraphCommand = value; }

        /// <summary>
        /// Setter to trigger a layout refresh when bound.
        /// </summary>
        public bool LayoutRefreshRequired
        {
            set
            {
                // Only true triggers a rebuild, and false does nothing. A refresh therefore needs
                // true to be set each time.
                if (value)
                {
                    updateChildren();
                }
            }
        }

        /// <summary>
        /// Bindable-property callback that copies the new value into the same field the plain
        /// setter writes.
        /// </summary>
        private static void OnNumberOfRowsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((GraphLayoutView)bindable).rowCount = (int)newValue;
        }
        private static void OnNumberOfColumnsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((GraphLayoutView)bindable).columnCount = (int)newValue;
        }
        private static void OnLayoutRefreshRequired(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is GraphLayoutView graph)
            {
                graph.updateChildren();
            }
        }

        private void updateChildren()
        {
            // Nothing is rebuilt while no configuration has been set.
            if (graphConfiguration != null)
            {
                int zIndex = 0;                
                // Sections are visited by ascending Zindex and renumbered from zero, so gaps
                // close. For example, indices 5, 2, 9 become 1, 0, 2. Ties keep their list order
                // because OrderBy is stable.
                graphConfiguration.GraphSections.OrderBy(x => x.Zindex).ToList().ForEach(x =>
                {
                    // A new border is built for any section that has no view yet or is flagged for
                    // redraw. The flag is cleared after the rebuild.
                    if (x.View == default && !x.RequiresRedraw)
                    {
                        x.Zindex = zIndex++;
                        x.View = new GraphBorder(x, editGraphCommand, moveGraphCommand);
                    }
                    else if (x.RequiresRedraw)
                    {
                        x.Zindex = zIndex++;
                        x.View = new GraphBorder(x, editGraphCommand, moveGraphCommand);
                        x.RequiresRedraw = false;
                    }
                    else
                    {
                        // Existing views are kept, and only their ZIndex is updated to the new
                        // position.
                        x.Zindex = zIndex++;
                        x.View.ZIndex = x.Zindex;
                    }
                });
                // This runs only after every section has a view and its final index.
                arrange();
            }
        }        

        private void DropGesture_Drop(object sender, DropEventArgs e)
        {
            // The source is the first stored property value, which DragGesture_DragStarting adds
            // under a single key. The drop is ignored unless both ends are GraphBorder instances.
            if (sender is GraphBorder dst && e.Data.Properties.Values.FirstOrDefault() is GraphBorder src)
            {
                graphConfiguration.Swap(src.graphSection, dst.graphSection);
                updateChildren();
            }
        }

        private void DragGesture_DragStarting(object sender, DragStartingEventArgs e)
        {
            if (sender is GraphBorder graphView)
            {
                // Nothing is added when another handler has already handled the drag start.
                if (e.Handled)
                    return;

                e.Data.Properties.Add(nameof(GraphBorder), graphView);
            }
        }
    }
}
