// Stand-in for Microsoft.Maui core: element and handler interfaces, layout primitives, text and image enums, brushes and image sources.
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui
{
    public interface IElement
    {
        IElement? Parent { get; }
        IElementHandler? Handler { get; set; }
    }

    public interface IView : IElement
    {
    }

    public interface IElementHandler
    {
        object? PlatformView { get; }
        IElement? VirtualView { get; }
        IMauiContext? MauiContext { get; }
        void SetMauiContext(IMauiContext mauiContext);
        void SetVirtualView(IElement view);
        void UpdateValue(string property);
        void DisconnectHandler();
    }

    public interface IViewHandler : IElementHandler
    {
    }

    public interface IMauiContext
    {
        IServiceProvider Services { get; }
    }

    public interface ITextStyle
    {
    }

    public interface IImageSource
    {
        bool IsEmpty { get; }
    }

    public enum TextAlignment { Start, Center, End, Justify }

    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }

    public enum Aspect { AspectFit, AspectFill, Fill, Center }

    public enum ScrollOrientation { Vertical, Horizontal, Both, Neither }

    public enum TextType { Text, Html }

    public enum TextTransform { Default, None, Lowercase, Uppercase }

    [Flags]
    public enum TextDecorations { None = 0, Underline = 1, Strikethrough = 2 }

    public enum ClearButtonVisibility { Never, WhileEditing }

    public enum ReturnType { Default, Done, Go, Next, Search, Send }

    public enum SafeAreaRegions { None = 0, SoftInput = 1, Container = 2, Default = 4, All = 8 }

    [TypeConverter(typeof(ThicknessTypeConverter))]
    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public bool IsEmpty => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
        public static Thickness Zero => new(0);

        public static implicit operator Thickness(double uniformSize) => new(uniformSize);

        public static bool operator ==(Thickness left, Thickness right) => left.Equals(right);

        public static bool operator !=(Thickness left, Thickness right) => !left.Equals(right);

        public bool Equals(Thickness other) => Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;

        public override bool Equals(object? obj) => obj is Thickness other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);

        public static Thickness Parse(string text)
        {
            var parts = text.Split(',', StringSplitOptions.TrimEntries).Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            return parts.Length switch
            {
                1 => new Thickness(parts[0]),
                2 => new Thickness(parts[0], parts[1]),
                _ => new Thickness(parts[0], parts[1], parts[2], parts[3]),
            };
        }
    }

    public sealed class ThicknessTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) => Thickness.Parse((string)value);
    }

    public struct CornerRadius : IEquatable<CornerRadius>
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius)
        {
        }

        public CornerRadius(double topLeft, double topRight, double bottomLeft, double bottomRight)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
        }

        public double TopLeft { get; }
        public double TopRight { get; }
        public double BottomLeft { get; }
        public double BottomRight { get; }

        public static implicit operator CornerRadius(double uniformRadius) => new(uniformRadius);

        public bool Equals(CornerRadius other) => TopLeft == other.TopLeft && TopRight == other.TopRight && BottomLeft == other.BottomLeft && BottomRight == other.BottomRight;

        public override bool Equals(object? obj) => obj is CornerRadius other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(TopLeft, TopRight, BottomLeft, BottomRight);
    }

    public enum GridUnitType { Absolute, Star, Auto }

    public readonly struct GridLength : IEquatable<GridLength>
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public static GridLength Auto => new(1, GridUnitType.Auto);
        public static GridLength Star => new(1, GridUnitType.Star);

        public static implicit operator GridLength(double absoluteValue) => new(absoluteValue);

        public bool Equals(GridLength other) => Value == other.Value && GridUnitType == other.GridUnitType;

        public override bool Equals(object? obj) => obj is GridLength other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);

        public static GridLength Parse(string text)
        {
            text = text.Trim();
            if (text.Equals("auto", StringComparison.OrdinalIgnoreCase))
            {
                return Auto;
            }

            if (text.EndsWith('*'))
            {
                var number = text.TrimEnd('*');
                return new GridLength(number.Length == 0 ? 1 : double.Parse(number, CultureInfo.InvariantCulture), GridUnitType.Star);
            }

            return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public readonly struct Font
    {
        public static Font Default => default;
        public string? Family { get; init; }
        public double Size { get; init; }
    }

    public enum FontWeight { Thin = 100, Light = 300, Regular = 400, Medium = 500, Semibold = 600, Bold = 700, Black = 900 }

    public sealed class Keyboard
    {
        readonly string name;

        Keyboard(string name) => this.name = name;

        public static Keyboard Default { get; } = new("Default");
        public static Keyboard Email { get; } = new("Email");
        public static Keyboard Numeric { get; } = new("Numeric");
        public static Keyboard Text { get; } = new("Text");
        public static Keyboard Url { get; } = new("Url");

        public static Keyboard Create(KeyboardFlags flags) => Default;

        public override string ToString() => name;

        internal static Keyboard Parse(string text) =>
            typeof(Keyboard).GetProperty(text)?.GetValue(null) as Keyboard ?? Default;
    }

    [Flags]
    public enum KeyboardFlags { None = 0, CapitalizeSentence = 1, Spellcheck = 2, Suggestions = 4, CapitalizeWord = 8, CapitalizeCharacter = 16, CapitalizeNone = 32, All = -1 }

    public sealed class SafeAreaEdges
    {
        public static SafeAreaEdges All { get; } = new();
        public static SafeAreaEdges None { get; } = new();
        public static SafeAreaEdges Default { get; } = new();
    }
}

namespace Microsoft.Maui.Controls
{
    public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }

    public enum StackOrientation { Vertical, Horizontal }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public enum NamedSize { Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string WinUI = "WinUI";
        public const string MacCatalyst = "MacCatalyst";

        public static TargetIdiom Idiom => TargetIdiom.Phone;

        public static void BeginInvokeOnMainThread(Action action) => ApplicationModel.MainThread.BeginInvokeOnMainThread(action);

        public static void StartTimer(TimeSpan interval, Func<bool> callback) => Dispatching.DispatcherExtensions.StartTimer(Dispatching.Dispatcher.Main, interval, callback);
    }

    public enum TargetIdiom { Unsupported, Phone, Tablet, Desktop, TV, Watch }

    static class FontSizes
    {
        internal static double Named(NamedSize size) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small or NamedSize.Caption => 12,
            NamedSize.Medium or NamedSize.Body => 16,
            NamedSize.Large or NamedSize.Subtitle => 20,
            NamedSize.Title => 24,
            NamedSize.Header => 28,
            _ => 14,
        };
    }

    public readonly struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }
        public static LayoutOptions Start => new(LayoutAlignment.Start, false);
        public static LayoutOptions Center => new(LayoutAlignment.Center, false);
        public static LayoutOptions End => new(LayoutAlignment.End, false);
        public static LayoutOptions Fill => new(LayoutAlignment.Fill, false);
        public static LayoutOptions StartAndExpand => new(LayoutAlignment.Start, true);
        public static LayoutOptions FillAndExpand => new(LayoutAlignment.Fill, true);

        public bool Equals(LayoutOptions other) => Alignment == other.Alignment && Expands == other.Expands;

        public override bool Equals(object? obj) => obj is LayoutOptions other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Alignment, Expands);

        public static bool operator ==(LayoutOptions left, LayoutOptions right) => left.Equals(right);

        public static bool operator !=(LayoutOptions left, LayoutOptions right) => !left.Equals(right);

        internal static LayoutOptions Parse(string text) =>
            (LayoutOptions)typeof(LayoutOptions).GetProperty(text.Trim())!.GetValue(null)!;
    }

    public abstract class Brush : Element
    {
        public static Brush Transparent => new SolidColorBrush(Colors.Transparent);
        public static Brush Default => new SolidColorBrush(null);
        public static Brush Black => new SolidColorBrush(Colors.Black);
        public static Brush White => new SolidColorBrush(Colors.White);
        public static Brush Red => new SolidColorBrush(Colors.Red);
        public static Brush Green => new SolidColorBrush(Colors.Green);
        public static Brush Blue => new SolidColorBrush(Colors.Blue);
        public static Brush Gray => new SolidColorBrush(Colors.Gray);

        public virtual bool IsEmpty => false;

        public static implicit operator Brush(Color color) => new SolidColorBrush(color);

        public static implicit operator Brush(Paint paint) => paint is SolidPaint solid ? new SolidColorBrush(solid.Color) : new SolidColorBrush(null);
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color? color) => Color = color;

        public Color? Color { get; set; }
        public override bool IsEmpty => Color == null;
    }

    public sealed class GradientStop : Element
    {
        public GradientStop()
        {
        }

        public GradientStop(Color color, float offset)
        {
            Color = color;
            Offset = offset;
        }

        public Color? Color { get; set; }
        public float Offset { get; set; }
    }

    public sealed class GradientStopCollection : System.Collections.ObjectModel.ObservableCollection<GradientStop>
    {
    }

    [ContentProperty(nameof(GradientStops))]
    public abstract class GradientBrush : Brush
    {
        public GradientStopCollection GradientStops { get; set; } = new();
    }

    public sealed class LinearGradientBrush : GradientBrush
    {
        public LinearGradientBrush()
        {
        }

        public LinearGradientBrush(GradientStopCollection gradientStops, Point startPoint, Point endPoint)
        {
            GradientStops = gradientStops;
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; } = new(1, 1);
    }

    public sealed class RadialGradientBrush : GradientBrush
    {
        public Point Center { get; set; } = new(0.5, 0.5);
        public double Radius { get; set; } = 0.5;
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element, IImageSource
    {
        public virtual bool IsEmpty => false;

        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        public static ImageSource FromUri(Uri uri) => new UriImageSource { Uri = uri };

        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };

        public static ImageSource FromStream(Func<CancellationToken, Task<Stream>> stream) => new StreamImageSource { Stream = stream };

        public static implicit operator ImageSource(string source) =>
            Uri.TryCreate(source, UriKind.Absolute, out var uri) && uri.Scheme is "http" or "https" ? FromUri(uri) : FromFile(source);

        public static implicit operator ImageSource(Uri uri) => FromUri(uri);

        /// <summary>What the text screen shows for this image.</summary>
        public abstract string Describe();
    }

    public sealed class FileImageSource : ImageSource
    {
        public string? File { get; set; }
        public override bool IsEmpty => string.IsNullOrEmpty(File);

        public static implicit operator FileImageSource(string file) => new() { File = file };

        public static implicit operator string?(FileImageSource? file) => file?.File;

        public override string Describe() => File ?? string.Empty;

        public override string ToString() => File ?? string.Empty;
    }

    public sealed class UriImageSource : ImageSource
    {
        public Uri? Uri { get; set; }

        public override string Describe() => Uri?.ToString() ?? string.Empty;
    }

    public sealed class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>>? Stream { get; set; }

        public override string Describe() => "image";
    }

    public sealed class FontImageSource : ImageSource
    {
        public static readonly BindableProperty GlyphProperty = BindableProperty.Create(nameof(Glyph), typeof(string), typeof(FontImageSource));
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(FontImageSource));
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(double), typeof(FontImageSource), 30d);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(FontImageSource));

        public string? Glyph { get => (string?)GetValue(GlyphProperty); set => SetValue(GlyphProperty, value); }
        public Color? Color { get => (Color?)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double Size { get => (double)GetValue(SizeProperty)!; set => SetValue(SizeProperty, value); }
        public string? FontFamily { get => (string?)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }

        public override string Describe() => Glyph ?? string.Empty;
    }

    public sealed class ImageSourceConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) => (ImageSource)(string)value;
    }

    public sealed class FontSizeConverter : TypeConverter
    {
        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
            double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out var size) ? size : FontSizes.Named(Enum.Parse<NamedSize>((string)value));

        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);
    }

    public sealed class ReferenceTypeConverter : TypeConverter
    {
    }

    public sealed class ColumnDefinitionCollectionTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
            new ColumnDefinitionCollection(((string)value).Split(',').Select(p => new ColumnDefinition(GridLength.Parse(p))).ToArray());
    }

    public sealed class RowDefinitionCollectionTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

        public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
            new RowDefinitionCollection(((string)value).Split(',').Select(p => new RowDefinition(GridLength.Parse(p))).ToArray());
    }
}
