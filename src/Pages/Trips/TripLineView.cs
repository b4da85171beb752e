/*
 * Draws one row marker of a vertical trip timeline: a dark-outlined ring with a dark dot at its
 * centre. The control registers itself as its own drawable, so the framework calls Draw on every
 * repaint. Rows whose TripViewModel sets UseArrowHead also get a silver chevron pointing right. A
 * short vertical stroke from the top edge is added only when the row is tall enough to leave room
 * above the ring.
 */
using System.Runtime.CompilerServices;

namespace OBDFusion.Pages.Trips;

// ReSharper disable UseObjectOrCollectionInitializer
public sealed class TripLineView : GraphicsView, IDrawable
{
    /// <summary>
    /// The default height for this control.
    /// </summary>
    public const double SuggestedHeight = 22d;

    /// <summary>
    /// Sizes in device-independent units; OuterCircleRadius is also the upper bound for the
    /// computed ring radius in Draw.
    /// </summary>
    private const float OuterCircleRadius = 8f;
    private const float OuterCircleStrokeSize = 2f;
    private const float InnerCircleRadius = 2.7f;
    private const float LineWidth = 3f;
    private const float LineSpace = 10f;
    private const float ArrowHeadHalfHeight = 5f;
    private const float ArrowHeadLength = 10f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TripLineView()
        : base()
    {
        // Without this assignment the GraphicsView has no drawable and Draw is never called.
        Drawable = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Draw(ICanvas canvas, RectF dirtyRect)
    {
        //The lines will have an arrow head when not the first row of the stack.
        bool useArrowHead = (BindingContext as TripViewModel)?.UseArrowHead ?? false;

        canvas.Antialias = true;
        canvas.StrokeColor = Color.FromArgb("#282828");
        canvas.StrokeSize = OuterCircleStrokeSize;
        canvas.StrokeLineJoin = LineJoin.Round;
        canvas.StrokeLineCap = LineCap.Round;
        canvas.FillColor = Colors.White;

        float centerX = dirtyRect.Center.X;
        float lineTopY = dirtyRect.Top;
        float circleRadius;

        // The radius tracks a quarter of the row height, clamped to 4..8; at SuggestedHeight 22 it
        // is max(4, 5.5) = 5.5, and any row 32 or taller gets the full 8.
        circleRadius = Math.Max(OuterCircleRadius / 2f, dirtyRect.Height / 4f);
        circleRadius = Math.Min(circleRadius, OuterCircleRadius);

        float lineBottomY = lineTopY + 2f * circleRadius;
        // Pushes the ring down when the row is shorter than the ring's diameter, so its top never
        // rises above the rect.
        float newCenterY = Math.Max(dirtyRect.Center.Y, dirtyRect.Top + circleRadius);

        if (useArrowHead)
        {
            // The chevron spans 5 above and below the vertical centre and 10 to the right, each
            // clamped to the rect so it stays inside short or narrow rows.
            float arrowHeadTop = Math.Max(dirtyRect.Top, dirtyRect.Center.Y - ArrowHeadHalfHeight);
            float arrowHeadBottom = Math.Min(dirtyRect.Bottom, dirtyRect.Center.Y + ArrowHeadHalfHeight);
            float arrowHeadRight = Math.Min(dirtyRect.Right, centerX + ArrowHeadLength);
            canvas.StrokeColor = Colors.Silver;
            canvas.DrawLine(centerX, arrowHeadTop, arrowHeadRight, dirtyRect.Center.Y);
            canvas.DrawLine(arrowHeadRight, dirtyRect.Center.Y, centerX, arrowHeadBottom);
            // Restores the dark stroke so the ring and stem below are not drawn in silver.
            canvas.StrokeColor = Color.FromArgb("#282828");
        }

        canvas.DrawEllipse(new RectF(centerX - circleRadius, newCenterY - circleRadius, 2f * circleRadius, 2f * circleRadius));

        // The stem is drawn only when the space above the ring exceeds one unit: at height 22
        // (radius 5.5) the test is 11 - 11 - 5 = -5, no stem; at height 60 (radius 8) it is 30 -
        // 16 - 5 = 9, so a stem from the top to 16 below it is drawn.
        if (dirtyRect.Center.Y - 2f * circleRadius - LineSpace / 2f > 1f)
        {
            canvas.DrawLine(centerX, dirtyRect.Top, centerX, lineBottomY);
        }

        canvas.FillColor = Color.FromArgb("#282828");
        canvas.FillEllipse(new RectF(centerX - InnerCircleRadius, newCenterY - InnerCircleRadius, 2f * InnerCircleRadius, 2f * InnerCircleRadius));
    }
}
