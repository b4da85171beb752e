/*
 * Layout constants; LayoutMargins is a single margin value of 6.
 */
namespace OCTech.Theming;

public static class Theme
{
    public static class Style
    {
        public const double LayoutMargins = 6;
    }
}
