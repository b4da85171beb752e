// Stand-in for Microsoft.Maui.Controls.Shapes: shapes hold their properties; nothing is drawn.

namespace Microsoft.Maui.Controls.Shapes;

public abstract class Shape : View
{
    public static readonly BindableProperty StrokeProperty = BindableProperty.Create(nameof(Stroke), typeof(Brush), typeof(Shape));
    public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(Shape), 1d);

    /// <summary>
    /// Fill, Aspect, StrokeDashArray and StrokeLineCap are plain properties in this stub, so
    /// bindings and styles don't reach them, unlike MAUI, where each is bindable.
    /// </summary>
    public Brush? Fill { get; set; }
    public Brush? Stroke { get => (Brush?)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
    public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty)!; set => SetValue(StrokeThicknessProperty, value); }
    public Stretch Aspect { get; set; }
    public DoubleCollection? StrokeDashArray { get; set; }
    public PenLineCap StrokeLineCap { get; set; }
}

public enum Stretch { None, Fill, Uniform, UniformToFill }

public class Rectangle : Shape
{
}

public class RoundRectangle : Shape
{
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(RoundRectangle), new CornerRadius(0));

    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty)!; set => SetValue(CornerRadiusProperty, value); }
}

public class Ellipse : Shape
{
}

public class Line : Shape
{
    public double X2 { get; set; }
}

public class Path : Shape
{
    public Geometry? Data { get; set; }
}

public abstract class Geometry : BindableObject
{
}
