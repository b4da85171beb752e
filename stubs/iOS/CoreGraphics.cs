// Stand-in for Apple's CoreGraphics geometry (Xamarin/.NET iOS binding): points, sizes and rectangles in NFloat.
using System.Runtime.InteropServices;

namespace CoreGraphics;

public struct CGPoint(NFloat x, NFloat y)
{
    public CGPoint(double x, double y) : this((NFloat)x, (NFloat)y) { }
    public NFloat X { get; set; } = x;
    public NFloat Y { get; set; } = y;
}

public struct CGSize(NFloat width, NFloat height)
{
    public CGSize(double width, double height) : this((NFloat)width, (NFloat)height) { }
    public NFloat Width { get; set; } = width;
    public NFloat Height { get; set; } = height;
}

/// <summary>
/// Unlike the iOS binding's CGRect, this stub has no Location, Size, Contains or equality
/// operators.
/// </summary>
public struct CGRect(NFloat x, NFloat y, NFloat width, NFloat height)
{
    public CGRect(double x, double y, double width, double height) : this((NFloat)x, (NFloat)y, (NFloat)width, (NFloat)height) { }
    public NFloat X { get; set; } = x;
    public NFloat Y { get; set; } = y;
    public NFloat Width { get; set; } = width;
    public NFloat Height { get; set; } = height;
}
