/*
 * Creates icon images from the MaterialSymbolsRounded font and composes rows of an icon and a
 * label.
 */
using System.Globalization;
using OCTech.AppCore.Extensions;

namespace OCTech.AppCore.Resources;

public static class IconSource
{
    const string FontFamily = "MaterialSymbolsRounded";

    public static FontImageSource Create(string glyph, Color? color = null, double buttonFontSize = 20) =>
        new() { Glyph = glyph, Color = color, Size = buttonFontSize, FontFamily = FontFamily };

    public static FontImageSource Create(string glyph, string colorResourceKey, int size) =>
        Create(glyph, ConverterExtensions.GetFromResource<Color>(colorResourceKey), size);

    public static HorizontalStackLayout CreateStackLayout(this ImageSource icon, FormattedString text, string pixelSize, int spacing) =>
        new() { Spacing = spacing, WidthRequest = double.Parse(pixelSize, CultureInfo.InvariantCulture), Children = { new Image { Source = icon }, new Label { FormattedText = text } } };

    public static string CreateLayoutString(this Layout layout) =>
        string.Concat(layout.Children.OfType<Label>().Select(l => l.DisplayText));
}
