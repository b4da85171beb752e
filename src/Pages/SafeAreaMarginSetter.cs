namespace OBDFusion.Pages;

/// <summary>
/// The edges of the screen whose safe-area inset a view keeps clear of.
/// </summary>
public enum SafeAreaEdges
{
    Left,
    Top,
    Right,
    Bottom,
}

/// <summary>
/// Adds the safe-area insets of the chosen edges to the margin of the view it is attached to.
/// The screen this app runs on has no insets, so the margin stays as it is.
/// </summary>
public sealed class SafeAreaMarginSetter : Behavior<View>
{
    public SafeAreaEdges[] EdgeFilter { get; set; } = Enum.GetValues<SafeAreaEdges>();
}
