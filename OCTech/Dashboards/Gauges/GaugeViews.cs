/*
 * Views for dashboard gauges. GaugeContainerView shows a gauge's face through GaugeDrawable,
 * redraws it on any gauge property change, and toggles a hidden row of edit buttons when the face
 * is tapped; a map gauge also gets its map provider's view below. GridLinesView draws an optional
 * 8 by 8 grid.
 */
using System.Windows.Input;
using OCTech.Dashboards.Bindable.Gauges;
using OCTech.Maui.ViewModels.Dashboards;

namespace OCTech.Dashboards.Gauges;

public interface IGaugeView
{
    GaugeViewModel Gauge { get; }
}

public interface IEditableView
{
    bool IsEditing { get; set; }
}

public sealed class GaugeContainerView : ContentView, IGaugeView, IEditableView
{
    readonly GraphicsView face;
    readonly HorizontalStackLayout actions = new() { IsVisible = false };

    public GaugeContainerView(GaugeViewModel gauge, IEnumerable<(string Text, ICommand Command)> editActions)
    {
        Gauge = gauge;
        face = new GraphicsView { Drawable = new GaugeDrawable(gauge) };
        // Tapping the face flips edit mode.
        face.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsEditing = !IsEditing) });
        foreach (var (text, command) in editActions)
        {
            // Each button receives the gauge as its command parameter.
            actions.Add(new Button { Text = text, Command = command, CommandParameter = gauge });
        }

        var content = new VerticalStackLayout { face, actions };
        // Assigns a provider when none exists, preferring the configurable factory; the map is
        // added only when the provider is a View.
        if (gauge is MapGaugeViewModel map && (map.MapProvider ??= GaugeRenderingProvider.MapProviderFactory?.Invoke() ?? MapProviderFactory.Create()) is View mapView)
        {
            map.MapProvider.SetMapType(gauge.GaugeConfiguration.MapDisplayMode);
            content.Add(mapView);
            Loaded += (_, _) => map.MapProvider.OnContainerViewLoaded();
        }

        Content = content;
        // Any property change redraws the face.
        gauge.PropertyChanged += (_, _) => face.Invalidate();
    }

    public GaugeViewModel Gauge { get; }

    /// <summary>
    /// Edit mode is stored as the visibility of the action row, and each set informs the parent
    /// when it is an IDashboardLayout.
    /// </summary>
    public bool IsEditing
    {
        get => actions.IsVisible;
        set
        {
            actions.IsVisible = value;
            (Parent as IDashboardLayout)?.NotifyChildInEditModeChanged(value);
        }
    }

    public void ApplyHudStyling(bool value)
    {
        Gauge.IsHud = value;
        face.Invalidate();
    }
}

public sealed class GaugeDrawable(GaugeViewModel gauge) : IDrawable
{
    public void Draw(ICanvas canvas, RectF dirtyRect) => canvas.DrawString(gauge.Text, dirtyRect, HorizontalAlignment.Center, VerticalAlignment.Center);

    public override string ToString() => gauge.Text;
}

public sealed class GridLinesView : GraphicsView
{
    const int Cells = 8;

    public GridLinesView() => Drawable = new GridDrawable(this);

    public bool ShowGridLines
    {
        get => IsVisible;
        set
        {
            IsVisible = value;
            Invalidate();
        }
    }

    sealed class GridDrawable(GridLinesView view) : IDrawable
    {
        public void Draw(ICanvas canvas, RectF dirtyRect)
        {
            // Seven interior lines each way, e.g. at 100, 200 up to 700 for an 800-wide view;
            // nothing is drawn while hidden.
            for (var i = 1; i < Cells && view.ShowGridLines; i++)
            {
                canvas.DrawLine(dirtyRect.Width * i / Cells, 0, dirtyRect.Width * i / Cells, dirtyRect.Height);
                canvas.DrawLine(0, dirtyRect.Height * i / Cells, dirtyRect.Width, dirtyRect.Height * i / Cells);
            }
        }
    }
}
