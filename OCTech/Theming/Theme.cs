namespace OCTech.Theming;

/// <summary>The app's layout theme.</summary>
public static class Theme
{
    /// <summary>The layout measures.</summary>
    public static class Style
    {
        public const double LayoutMargins = 6;
    }
}
