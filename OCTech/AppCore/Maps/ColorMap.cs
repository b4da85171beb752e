using System.Globalization;
using OCTech.Graphing;
using OCTech.OBD2.Units;
using Range = OCTech.Utilities.Range;
using AppCoreColor = OCTech.Core.Graphics.Color;

namespace OCTech.Utilities
{
    /// <summary>A range of values.</summary>
    public readonly record struct Range(double Minimum, double Maximum)
    {
        /// <summary>Gets where a value lies in the range, from 0 to 1.</summary>
        public double Fraction(double value) => Maximum > Minimum ? Math.Clamp((value - Minimum) / (Maximum - Minimum), 0, 1) : 0;
    }
}

namespace OCTech.Graphing
{
    /// <summary>Which way a scale runs.</summary>
    public enum GraphMapping { Horizontal, Vertical }
}

namespace OCTech.AppCore.Maps
{
    /// <summary>The map settings.</summary>
    public static class Preferences
    {
        /// <summary>The number of colour segments of a map scale.</summary>
        public const int SegmentStepCount = 5;
    }

    /// <summary>How the labels of a scale look.</summary>
    public sealed class LabelStyle
    {
        readonly Dictionary<Type, int> decimals = [];

        public float FontSize { get; set; } = 12;

        public AppCoreColor TextColor { get; set; } = Core.Graphics.Colors.White;

        /// <summary>Sets the decimals of the labels of a unit.</summary>
        public void SetNumberFormat<TUnit>(int numberOfDecimals) where TUnit : Unit => decimals[typeof(TUnit)] = numberOfDecimals;

        internal string Format(double value, Type? unit) => value.ToString("F" + (unit != null && decimals.TryGetValue(unit, out var d) ? d : 1), CultureInfo.CurrentCulture);
    }

    /// <summary>The settings of a colour scale.</summary>
    public sealed class ColorMapSettings
    {
        public LabelStyle LabelStyle { get; } = new();
    }

    /// <summary>
    /// A colour scale: maps a value in a range to a colour from blue (low) through green and yellow to red (high), and draws the scale with labels.
    /// </summary>
    public sealed class ColorMap(bool showLabels, GraphMapping mapping)
    {
        readonly Dictionary<Type, (Range Range, int Steps)> presets = [];
        Type? unit;

        /// <summary>Gets the scale's settings.</summary>
        public ColorMapSettings Settings { get; } = new();

        /// <summary>Gets or sets the range shown.</summary>
        public Range CurrentRange { get; set; } = new(0, 100);

        /// <summary>Gets or sets the number of colour segments.</summary>
        public int Steps { get; set; } = Preferences.SegmentStepCount;

        /// <summary>Gets or sets the colour of the frame and labels.</summary>
        public AppCoreColor ScaleColor { get; set; } = Core.Graphics.Colors.White;

        /// <summary>Sets the range and segments used for values of a unit.</summary>
        public void RangeForCategory<TUnit>(Range range, int steps) where TUnit : Unit => presets[typeof(TUnit)] = (range, steps);

        /// <summary>Shows the preset range of a unit, if any.</summary>
        public void UseUnit(Unit valueUnit)
        {
            unit = valueUnit.GetType();
            if (presets.TryGetValue(unit, out var preset))
            {
                (CurrentRange, Steps) = preset;
            }
        }

        /// <summary>Gets the colour of a value.</summary>
        public Color ColorOf(double value)
        {
            var f = CurrentRange.Fraction(value);
            return f < 0.5 ? new Color(0, (float)(f * 2), (float)(1 - f * 2)) : new Color((float)((f - 0.5) * 2), (float)(1 - (f - 0.5) * 2), 0);
        }

        /// <summary>Draws the scale: one coloured segment per step, with the value of each boundary.</summary>
        public void Draw(ICanvas canvas, RectF rect)
        {
            var vertical = mapping == GraphMapping.Vertical;
            for (int i = 0; i < Steps; i++)
            {
                float f = (float)i / Steps, size = 1f / Steps;
                canvas.FillColor = ColorOf(CurrentRange.Minimum + (CurrentRange.Maximum - CurrentRange.Minimum) * (i + 0.5) / Steps);
                canvas.FillRectangle(vertical ? new RectF(rect.X, rect.Bottom - (f + size) * rect.Height, rect.Width / 2, size * rect.Height) : new RectF(rect.X + f * rect.Width, rect.Y, size * rect.Width, rect.Height / 2));
            }

            canvas.StrokeColor = ScaleColor.ToMauiColor();
            if (showLabels)
            {
                canvas.FontSize = Settings.LabelStyle.FontSize;
                canvas.FontColor = Settings.LabelStyle.TextColor.ToMauiColor();
                foreach (var (value, i) in Labels.Select((v, i) => (v, i)))
                {
                    float f = (float)i / Steps;
                    canvas.DrawString(value, vertical ? rect.X + rect.Width / 2 : rect.X + f * rect.Width, vertical ? rect.Bottom - f * rect.Height : rect.Bottom, HorizontalAlignment.Left);
                }
            }
        }

        IEnumerable<string> Labels => Enumerable.Range(0, Steps + 1).Select(i => Settings.LabelStyle.Format(CurrentRange.Minimum + (CurrentRange.Maximum - CurrentRange.Minimum) * i / Steps, unit));

        /// <summary>Gets the scale as text: its boundaries from low (blue) to high (red).</summary>
        public override string ToString() => "Scale (blue to red): " + string.Join(" | ", Labels);
    }

    /// <summary>
    /// Converts MAUI drawing types to those of the app's drawing code.
    /// </summary>
    public static class MapDrawingExtensions
    {
        public static AppCoreColor ToAppCoreColor(this Color color) => new(color.Red, color.Green, color.Blue, color.Alpha);

        public static ICanvas ToAppCore(this ICanvas canvas) => canvas;

        public static RectF ToAppCore(this RectF rect) => rect;
    }
}

namespace OCTech.AppCore.Interfaces
{
    /// <summary>A page that keeps its content in the safe area of the screen itself.</summary>
    public interface IHandleSafeArea
    {
    }
}
