// Stand-in for Microsoft.Maui core: element and handler interfaces, layout primitives, text and image enums, brushes and image sources.
using System.ComponentModel;
using System.Globalization;

namespace Microsoft.Maui;

/// <summary>
/// Reduced MAUI core types: element and handler interfaces, layout values with their string
/// parsing, and text and keyboard enums.
/// </summary>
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

/// <summary>
/// Unlike MAUI, which declares a type converter for CornerRadius, this struct has none and no Parse
/// method, so XAML text cannot set it.
/// </summary>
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

public sealed class Keyboard
{
    readonly string name;

    Keyboard(string name) => this.name = name;

    public static Keyboard Default { get; } = new("Default");
    public static Keyboard Email { get; } = new("Email");
    public static Keyboard Numeric { get; } = new("Numeric");
    public static Keyboard Text { get; } = new("Text");
    public static Keyboard Url { get; } = new("Url");

    /// <summary>
    /// The flags are ignored and Default is returned, unlike MAUI, which builds a keyboard with
    /// those options.
    /// </summary>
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
