/*
 * Graphics view that draws a vertical color scale through ColorMap. The constructor gives each of
 * four unit categories its own range and whole-number labels. Min, max, font size and scale color
 * are bindable. A change to any of them goes through OnPropertyChanged, which reapplies all four
 * to the map and redraws. Defaults do not fire that callback, so the map keeps its constructor
 * state until a property changes.
 */
using OCTech.AppCore.Maps;
using OCTech.Graphing;
using OCTech.OBD2.Units;
using OCTech.Utilities;
using Range = OCTech.Utilities.Range;

namespace OBDFusion.Pages.Maps;

public sealed class ColorMapView : GraphicsView, IDrawable
{
    private readonly ColorMap colorMap;

    public static readonly BindableProperty MinValueProperty =
        BindableProperty.Create(nameof(MinValue),
                                typeof(double),
                                typeof(ColorMapView), 0d,
                                propertyChanged: OnPropertyChanged);

    public static readonly BindableProperty MaxValueProperty =
        BindableProperty.Create(nameof(MaxValue),
                                typeof(double),
                                typeof(ColorMapView), 100d,
                                propertyChanged: OnPropertyChanged);

    public static readonly BindableProperty FontSizeProperty =
        BindableProperty.Create(nameof(FontSize),
                                typeof(float),
                                typeof(ColorMapView), 12f,
                                propertyChanged: OnPropertyChanged);

    public static readonly BindableProperty ScaleColorProperty =
        BindableProperty.Create(nameof(ScaleColor),
                                typeof(Microsoft.Maui.Graphics.Color),
                                typeof(ColorMapView), Colors.White,
                                propertyChanged: OnPropertyChanged);

    public ColorMapView()
    {
        colorMap = new ColorMap(true, GraphMapping.Vertical);
        // Ranges per category are liters 0-20, kilopascals 0-200, Celsius 0-65 and rpm 0-1200,
        // each split into Preferences.SegmentStepCount steps.
        colorMap.RangeForCategory<LiterUnit>(new Range(0, 20), Preferences.SegmentStepCount);
        colorMap.RangeForCategory<KilopascalUnit>(new Range(0, 200), Preferences.SegmentStepCount);
        colorMap.RangeForCategory<CelsiusUnit>(new Range(0, 65), Preferences.SegmentStepCount);
        colorMap.RangeForCategory<RevolutionsPerMinuteUnit>(new Range(0, 1200), Preferences.SegmentStepCount);
        // A get-only property can be assigned only here. Zero makes every category's labels whole
        // numbers.
        NumberOfDecimals = 0;
        colorMap.Settings.LabelStyle.SetNumberFormat<LiterUnit>(NumberOfDecimals);
        colorMap.Settings.LabelStyle.SetNumberFormat<KilopascalUnit>(NumberOfDecimals);
        colorMap.Settings.LabelStyle.SetNumberFormat<CelsiusUnit>(NumberOfDecimals);
        colorMap.Settings.LabelStyle.SetNumberFormat<RevolutionsPerMinuteUnit>(NumberOfDecimals);
        Drawable = this;
    }

    public double MinValue
    {
        set
        {
            SetValue(MinValueProperty, value);
            // Pairs the new minimum with the current maximum, because the range always needs both
            // ends.
            colorMap.CurrentRange = new Range(value, (double)GetValue(MaxValueProperty));
        }
    }

    public double MaxValue
    {
        set
        {
            SetValue(MaxValueProperty, value);
            colorMap.CurrentRange = new Range((double)GetValue(MinValueProperty), value);
        }
    }

    public float FontSize
    {
        set
        {
            SetValue(FontSizeProperty, value);
            colorMap.Settings.LabelStyle.FontSize = value;
        }
    }
    public Microsoft.Maui.Graphics.Color ScaleColor
    {
        set
        {
            SetValue(ScaleColorProperty, value);
            colorMap.ScaleColor = value == null ? 
                Colors.White.ToAppCoreColor() : value.ToAppCoreColor();
            colorMap.Settings.LabelStyle.TextColor = colorMap.ScaleColor;
        }
    }

    private int NumberOfDecimals { get; }

    /// <summary>
    /// Bindings set values through SetValue rather than the CLR setters, so this callback is what
    /// keeps the map in sync for bound values.
    /// </summary>
    static void OnPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is ColorMapView view)
        {
            view.colorMap.CurrentRange = new Range((double)view.GetValue(MinValueProperty), (double)view.GetValue(MaxValueProperty));
            view.colorMap.Settings.LabelStyle.FontSize = (float)view.GetValue(FontSizeProperty);
            // A null scale color falls back to white, and label text uses the same color.
            view.colorMap.ScaleColor = ((Microsoft.Maui.Graphics.Color)view.GetValue(ScaleColorProperty) ?? Colors.White).ToAppCoreColor();
            view.colorMap.Settings.LabelStyle.TextColor = view.colorMap.ScaleColor;
            view.Invalidate();
        }
    }

    /// <summary>
    /// Converts the canvas and rectangle to the ColorMap's own types and lets it draw.
    /// </summary>
    public void Draw(ICanvas canvas, Microsoft.Maui.Graphics.RectF dirtyRect) => colorMap.Draw(canvas.ToAppCore(), dirtyRect.ToAppCore());

    public override string ToString() => colorMap.ToString();
}
