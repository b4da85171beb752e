/*
 * Returns the first element that matches predicate and stops there. The bool, not item, shows
 * whether a match was found, since item is default when nothing matches.
 */
namespace OCTech.Utilities.Extensions;

public static class EnumerableExtensions
{
    public static bool TryFindFirst<T>(this IEnumerable<T> items, Func<T, bool> predicate, out T item)
    {
        foreach (var candidate in items)
        {
            if (predicate(candidate))
            {
                item = candidate;
                return true;
            }
        }

        item = default!;
        return false;
    }
}
