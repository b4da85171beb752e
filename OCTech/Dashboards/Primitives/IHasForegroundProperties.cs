namespace OCTech.Dashboards.Primitives;

/// <summary>A view model whose page has a user-chosen background.</summary>
public interface IHasForegroundProperties
{
    Color? Background { get; }
}
