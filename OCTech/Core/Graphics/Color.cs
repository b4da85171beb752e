/*
 * App-level RGBA color, convertible to and from the MAUI color, plus a set of predefined
 * primaries.
 */
namespace OCTech.Core.Graphics;

/// <summary>
/// Predefined colors use 1 for a full channel. Alpha defaults to 1, so colors built from three
/// values are opaque.
/// </summary>
public readonly record struct Color(float Red, float Green, float Blue, float Alpha = 1)
{
    public Microsoft.Maui.Graphics.Color ToMauiColor() => new(Red, Green, Blue, Alpha);
}

public static class ColorExtensions
{
    public static Color ToAppCoreColor(this Microsoft.Maui.Graphics.Color color) => new(color.Red, color.Green, color.Blue, color.Alpha);
}

public static class Colors
{
    public static readonly Color Red = new(1, 0, 0);
    public static readonly Color Yellow = new(1, 1, 0);
    public static readonly Color Green = new(0, 1, 0);
    public static readonly Color Cyan = new(0, 1, 1);
    public static readonly Color Blue = new(0, 0, 1);
    public static readonly Color Magenta = new(1, 0, 1);
    public static readonly Color Black = new(0, 0, 0);
    public static readonly Color White = new(1, 1, 1);
}
