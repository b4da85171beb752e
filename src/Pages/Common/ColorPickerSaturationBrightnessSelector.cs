/*
 * Panel for picking saturation and brightness for the current hue. It draws a left-to-right
 * gradient from white to the fully saturated hue, then overlays a top-to-bottom gradient from
 * transparent to black. X maps to saturation and inverted Y maps to brightness. Tap and pan both
 * set these values and raise SelectedColorChanged. DisplayColor combines hue, saturation,
 * brightness and alpha, and its setter splits a color back into those parts through SetHSBA.
 */
using OCTech.AppCore.Extensions;
using OCTech.AppCore.Services;
using OCTech.Core.Graphics;
using OCTech.Resources;
using OCTech.Utilities;
using OCTech.Utilities.Debug;

namespace OBDFusion.Pages.Common;

public sealed class ColorPickerSaturationBrightnessSelector : GraphicsView, IDrawable
{
    private IErrorService errorService;
    private float alpha;
    private float hue;
    private float saturation;
    private float brightness;
    private float panStartSaturationValue;
    private float panStartBrightnessValue;

	public ColorPickerSaturationBrightnessSelector()
	{
		var tapGesture = new TapGestureRecognizer();
		tapGesture.Tapped += TapGesture_Tapped;
		GestureRecognizers.Add(tapGesture);
		
		var panGesture = new PanGestureRecognizer();
		panGesture.PanUpdated += PanGesture_PanUpdated;
		GestureRecognizers.Add(panGesture);
		Drawable = this;

        HeightRequest = 200;
    }

    /// <summary>
    /// Only the Hue setter invalidates. The drawing depends only on hue and alpha, so saturation
    /// and brightness changes need no redraw.
    /// </summary>
    internal void SetHSBA(float hue, float s, float bri, float alpha)
    {
	    Hue = hue;
	    Saturation = s;
	    Brightness = bri;
	    this.alpha = alpha;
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
    internal float Saturation { set => saturation = value; }
    internal float Brightness { set => brightness = value; }

    internal Microsoft.Maui.Graphics.Color DisplayColor
    {
        // All four components are in the 0..1 range expected by FromHsva.
        get => Microsoft.Maui.Graphics.Color.FromHsva(hue, saturation, brightness, alpha);
        set
        {
            var (h, s, b, a) = OCTech.Mvvm.ViewModels.Color.ColorPickerViewModel.ToHsba(value);
            SetHSBA((float)h, (float)s, (float)b, a);
        }
    }

    internal event EventHandler SelectedColorChanged;


    public void Draw(ICanvas canvas, Microsoft.Maui.Graphics.RectF dirtyRect)
    {
        canvas.SetFillPaint(new LinearGradientPaint(
            [
                new PaintGradientStop(0, Microsoft.Maui.Graphics.Colors.White),
                new PaintGradientStop(1, Microsoft.Maui.Graphics.Color.FromHsva(hue, 1f, 1f, alpha)),
            ], new Point(0, 0.5f), new Point(1, 0.5f)), dirtyRect);
        // The first layer sets the saturation axis: white on the left, the full hue on the right.
        canvas.FillRectangle(dirtyRect);

        canvas.SetFillPaint(new LinearGradientPaint(
            [
                new PaintGradientStop(0, Microsoft.Maui.Graphics.Colors.Transparent),
                new PaintGradientStop(1, Microsoft.Maui.Graphics.Colors.Black),
            ], new Point(0.5f, 0), new Point(0.5f, 1)), dirtyRect);
        // The second layer darkens toward the bottom, so the bottom edge reads as brightness 0.
        canvas.FillRectangle(dirtyRect);
    }

    void TapGesture_Tapped(object sender, TappedEventArgs e)
    {
        Point? position = e.GetPosition(this);
        // Zero width or height would divide by zero, so the tap is ignored.
        if (position is not Point point || Width == 0 || Height == 0)
        {
            return;
        }
        Saturation = (float)(point.X / Width);
        // Y grows downward, so the top gives brightness 1 and the bottom gives 0. For example, y
        // 50 on height 200 gives 150 / 200 = 0.75.
        Brightness = (float)(Math.Abs(Height - point.Y) / Height);
        SelectedColorChanged?.Invoke(this, EventArgs.Empty);
    }

    void PanGesture_PanUpdated(object sender, PanUpdatedEventArgs e)
    {
        try
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    // Pan deltas are totals since the start, so both starting values are kept as
                    // the base.
                    panStartSaturationValue = saturation;
                    panStartBrightnessValue = brightness;
                    break;
                case GestureStatus.Running:
                    if (Width != 0 && Height != 0)
                    {
                        // For example, starting saturation 0.2, TotalX 50 and width 100 give 0.7,
                        // clamped to 0..1.
                        var newSaturation = panStartSaturationValue + e.TotalX / Width;
                        if (newSaturation > 1)
                        {
                            newSaturation = 1;
                        }
                        else if (newSaturation < 0)
                        {
                            newSaturation = 0;
                        }
                        Saturation = (float)newSaturation;
                        // Dragging down (positive TotalY) lowers brightness. For example, start
                        // 0.8, TotalY 40 and height 200 give 0.6.
                        var newBrightness = panStartBrightnessValue - (float)e.TotalY / Height;
                        if (newBrightness > 1)
                        {
                            newBrightness = 1;
                        }
                        else if (newBrightness < 0)
                        {
                            newBrightness = 0;
                        }
                        Brightness = (float)newBrightness;
                        SelectedColorChanged?.Invoke(this, EventArgs.Empty);
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            DebugUtil.Assert(ex);
            // Depends on ErrorService having been set.
            errorService.LogError(ex);
        }
    }
}
