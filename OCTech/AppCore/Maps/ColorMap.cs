/*
 * Maps numbers onto a blue-green-red scale and draws that scale as a segmented bar with optional
 * value labels. Range.Fraction places a value inside CurrentRange, ColorOf turns the fraction into
 * a color, and Draw splits the range into Steps equal segments, each filled with the color of its
 * midpoint and laid out vertically or horizontally according to GraphMapping. Labels sit at the
 * Steps + 1 segment boundaries.
 */
using System.Globalization;
using OCTech.Graphing;
using OCTech.OBD2.Units;
using AppCoreColor = OCTech.Core.Graphics.Color;
using Range = OCTech.Utilities.Range;

namespace OCTech.Utilities
{
    public readonly record struct Range(double Minimum, double Maximum)
    {
        /// <summary>
        /// Clamped position in the range, e.g. Range(0, 200) gives 0.25 for 50 and 1 for 250; 0
        /// when Maximum is not above Minimum.
        /// </summary>
        public double Fraction(double value) => Maximum > Minimum ? Math.Clamp((value - Minimum) / (Maximum - Minimum), 0, 1) : 0;
    }
}

namespace OCTech.Graphing
{
    public enum GraphMapping { Horizontal, Vertical }
}

namespace OCTech.AppCore.Maps
{
    public static class Preferences
    {
        public const int SegmentStepCount = 5;
    }

    public sealed class LabelStyle
    {
        /// <summary>
        /// Decimal places per unit type; labels use the largest value across all entries.
        /// </summary>
        internal readonly Dictionary<Type, int> Decimals = [];

        public float FontSize { get; set; } = 12;

        public AppCoreColor TextColor { get; set; } = Core.Graphics.Colors.White;

        public void SetNumberFormat<TUnit>(int numberOfDecimals) where TUnit : Unit => Decimals[typeof(TUnit)] = numberOfDecimals;
    }

    public sealed class ColorMapSettings
    {
        public LabelStyle LabelStyle { get; } = new();
    }

    public sealed class ColorMap(bool showLabels, GraphMapping mapping)
    {
        readonly Dictionary<Type, (Range Range, int Steps)> presets = [];

        public ColorMapSettings Settings { get; } = new();

        public Range CurrentRange { get; set; } = new(0, 100);

        public int Steps { get; set; } = Preferences.SegmentStepCount;

        public AppCoreColor ScaleColor { get; set; } = Core.Graphics.Colors.White;

        public void RangeForCategory<TUnit>(Range range, int steps) where TUnit : Unit => presets[typeof(TUnit)] = (range, steps);

        public Color ColorOf(double value)
        {
            var f = (float)CurrentRange.Fraction(value);
            // Fraction 0 gives blue, 0.25 gives (0, 0.5, 0.5), 0.5 gives green and 1 gives red.
            return f < 0.5 ? new Color(0, f * 2, 1 - f * 2) : new Color((f - 0.5f) * 2, 1 - (f - 0.5f) * 2, 0);
        }

        public void Draw(ICanvas canvas, RectF rect)
        {
            var labels = Labels.ToList();
            canvas.FontSize = Settings.LabelStyle.FontSize;
            canvas.FontColor = Settings.LabelStyle.TextColor.ToMauiColor();
            for (int i = 0; i <= Steps; i++)
            {
                // f runs from 0 to 1 across the boundaries; vertical layouts grow upward from the
                // bottom edge.
                float f = (float)i / Steps, x = rect.X + f * rect.Width, y = rect.Bottom - f * rect.Height;
                if (i < Steps)
                {
                    // With range 0 to 100 and 5 steps, segment 0 uses midpoint 10, fraction 0.1,
                    // color (0, 0.2, 0.8).
                    canvas.FillColor = ColorOf(CurrentRange.Minimum + (CurrentRange.Maximum - CurrentRange.Minimum) * (i + 0.5) / Steps);
                    // Segments fill half the width when vertical and half the height when
                    // horizontal, leaving the other half for labels.
                    canvas.FillRectangle(mapping == GraphMapping.Vertical ? new RectF(rect.X, y - rect.Height / Steps, rect.Width / 2, rect.Height / Steps) : new RectF(x, rect.Y, rect.Width / Steps, rect.Height / 2));
                }

                if (showLabels)
                {
                    canvas.DrawString(labels[i], mapping == GraphMapping.Vertical ? rect.Center.X : x, mapping == GraphMapping.Vertical ? y : rect.Bottom, HorizontalAlignment.Left);
                }
            }
        }

        /// <summary>
        /// One label per boundary, e.g. 0.0, 20.0 up to 100.0 for range 0 to 100, 5 steps and no
        /// decimal settings.
        /// </summary>
        IEnumerable<string> Labels => Enumerable.Range(0, Steps + 1).Select(i =>
            (CurrentRange.Minimum + (CurrentRange.Maximum - CurrentRange.Minimum) * i / Steps).ToString(Settings.LabelStyle.Decimals.Count == 0 ? "F1" : "F" + Settings.LabelStyle.Decimals.Values.Max(), CultureInfo.CurrentCulture));

        public override string ToString() => "Scale (blue to red): " + string.Join(" | ", Labels);
    }

    public static class MapDrawingExtensions
    {
        public static AppCoreColor ToAppCoreColor(this Color color) => new(color.Red, color.Green, color.Blue, color.Alpha);

        public static ICanvas ToAppCore(this ICanvas canvas) => canvas;

        public static RectF ToAppCore(this RectF rect) => rect;
    }
}
