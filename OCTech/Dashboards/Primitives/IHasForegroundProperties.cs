namespace OCTech.Dashboards.Primitives;

/// <summary>
/// A view model whose page has a user-chosen background.
/// </summary>
public interface IHasForegroundProperties
{
    /// <summary>Gets the page background colour, or null for the theme's.</summary>
    Color? Background { get; }
}
