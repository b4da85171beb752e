/*
 * Rounds a border's corners by its place in a list. The first item gets rounded top corners, the
 * last gets rounded bottom corners, a lone item gets all four, and a middle item gets none.
 */
using Microsoft.Maui.Controls.Shapes;

namespace OBDFusion.Views;

/// <inheritdoc />
public sealed partial class PositionalBorder : Border
{
    /// <inheritdoc />
    public PositionalBorder()
    {
        // Applies a shape at once; each later change to either flag recomputes it.
        SetCornerRadius();
    }

    public bool IsFirstItem { set => SetValue(IsFirstItemProperty, value); }

    public bool IsLastItem { set => SetValue(IsLastItemProperty, value); }

    private static void OnIsFirstOrLastItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((PositionalBorder)bindable).SetCornerRadius();
    }

    private void SetCornerRadius()
    {
        const int cornerRadius = 16;
        var isFirstItem = (bool)GetValue(IsFirstItemProperty);
        var isLastItem = (bool)GetValue(IsLastItemProperty);
        var radius = 0.0; 
        // With both flags true, every corner gets radius 16; with neither, radius stays 0 and the
        // border is square.
        if (isFirstItem && isLastItem)
        {
            radius = cornerRadius;
        }
        else if (isFirstItem)
        {
            // CornerRadius takes top-left, top-right, bottom-left, bottom-right, so only the top
            // corners are rounded here.
            StrokeShape = new RoundRectangle
            {
                CornerRadius = new(cornerRadius, cornerRadius, 0, 0)
            };
            return;
        }
        else if (isLastItem)
        {
            StrokeShape = new RoundRectangle
            {
                CornerRadius = new(0, 0, cornerRadius, cornerRadius)
            };
            return;
        }
        StrokeShape = new RoundRectangle
        {
            CornerRadius = new(radius)
        };
    }
}
