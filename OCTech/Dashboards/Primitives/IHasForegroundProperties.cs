/*
 * Exposes an optional background color.
 */
namespace OCTech.Dashboards.Primitives;

public interface IHasForegroundProperties
{
    Color? Background { get; }
}
