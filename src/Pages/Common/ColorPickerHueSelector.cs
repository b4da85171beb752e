/*
 * Horizontal hue strip that draws a red, yellow, green, cyan, blue, magenta and back to red
 * gradient, with a narrow marker at the current hue. A tap sets the hue to the tapped fraction of
 * the width. A pan shifts the hue by the drag distance relative to the width, starting from the
 * hue at pan start and clamped to 0..1. Both gestures raise HueChanged, and setting Hue redraws.
 * ErrorService must be set before a pan error reaches the catch block.
 */
using OCTech.AppCore.Extensions;
using OCTech.AppCore.Services;
using OCTech.Core.Graphics;
using Color = OCTech.Core.Graphics.Color;
using Colors = OCTech.Core.Graphics.Colors;
using OCTech.Resources;
using OCTech.Utilities;

namespace OBDFusion.Pages.Common;

public sealed class ColorPickerHueSelector : GraphicsView, IDrawable
{
	private LinearGradientPaint paint;
	private IErrorService errorService;
    private float hue;
    private float panStartHueValue;

    public ColorPickerHueSelector()
    {
        var tapGesture = new TapGestureRecognizer();
        tapGesture.Tapped += TapGesture_Tapped;
        GestureRecognizers.Add(tapGesture);

        var panGesture = new PanGestureRecognizer();
        panGesture.PanUpdated += PanGesture_PanUpdated;
        GestureRecognizers.Add(panGesture);

        Drawable = this;
        HeightRequest = 0.5;

        paint = null;
    }

    internal IErrorService ErrorService { set => errorService = value; }
    internal float Hue
    {
        set
        {
            hue = value;
            Invalidate();
        }
    }

    /// <summary>
    /// Saturation and brightness are always reported as 1; only the hue varies.
    /// </summary>
    internal (float Hue, float Saturation, float Brightness) DisplayColor => (hue, 1, 1);

    internal event EventHandler HueChanged;

    private void createPaint()
    {
        static Microsoft.Maui.Graphics.Color NewColorFromAppCoreColor(Color color) => new(color.Red, color.Green, color.Blue, color.Alpha);

        var colors = new Microsoft.Maui.Graphics.Color[7];

        colors[0] = NewColorFromAppCoreColor(Colors.Red);
        colors[1] = NewColorFromAppCoreColor(Colors.Yellow);
        colors[2] = NewColorFromAppCoreColor(Colors.Green);
        colors[3] = NewColorFromAppCoreColor(Colors.Cyan);
        colors[4] = NewColorFromAppCoreColor(Colors.Blue);
        colors[5] = NewColorFromAppCoreColor(Colors.Magenta);
        colors[6] = NewColorFromAppCoreColor(Colors.Red);

        var stops = new PaintGradientStop[colors.Length];
        for (var i = 0; i < colors.Length; i++)
        {
            // Stops fall at 0, 1/6, 2/6 ... 1, evenly spaced. Red sits at both ends, so hue 0 and
            // hue 1 show the same color.
            stops[i] = new PaintGradientStop(i / 6f, colors[i]);
        }

        // Start and end points run across the middle of the rectangle, so the gradient is
        // horizontal.
        paint = new LinearGradientPaint(stops,
                                        new Point(0, 0.5f),
                                        new Point(1, 0.5f));
    }

    public void Draw(ICanvas canvas, Microsoft.Maui.Graphics.RectF dirtyRect)
    {
        // The gradient is built once, on the first draw, and reused afterwards.
        if (paint is null)
        {
            createPaint();
        }
        canvas.SetFillPaint(paint, dirtyRect);
        canvas.FillRectangle(dirtyRect);
        canvas.FillColor = Microsoft.Maui.Graphics.Colors.HotPink;
        // The marker starts at hue times the width and is 1.5% of the width wide. For example, hue
        // 0.5 on a 200-wide strip gives x 100 and a marker 3 wide.
        canvas.FillRectangle(dirtyRect.X + hue * dirtyRect.Width, dirtyRect.Y, 0.015f * dirtyRect.Width, dirtyRect.Height);
    }

    void TapGesture_Tapped(object sender, TappedEventArgs e)
    {
        Point? position = e.GetPosition(this);
        // With zero width the fraction cannot be computed, so the tap is ignored.
        if (position is not Point point || Width == 0)
        {
            return;
        }
        // For example, a tap at x 50 on a 200-wide strip gives hue 0.25.
        Hue = (float)(point.X / Width);
        HueChanged?.Invoke(this, EventArgs.Empty);
    }

    void PanGesture_PanUpdated(object sender, PanUpdatedEventArgs e)
    {
        try
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Running events report total movement since the start, so the starting hue is
                    // kept as the base.
                    panStartHueValue = hue;
                    break;
                case GestureStatus.Running:
                    if (Width != 0)
                    {
                        // For example, starting hue 0.4, TotalX 60 and width 200 give 0.4 + 0.3 =
                        // 0.7.
                        var newHue = (float)(panStartHueValue + e.TotalX / Width);
                        if (newHue > 1)
                        {
                            newHue = 1;
                        }
                        else if (newHue < 0)
                        {
                            newHue = 0;
                        }
                        Hue = newHue;
                        HueChanged?.Invoke(this, EventArgs.Empty);
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            errorService.LogError(ex);
        }
    }
}
