/*
 * Adds ForEach to any sequence, calling the action once per item in enumeration order.
 */
namespace OCTech.AppCore.Extensions;

public static class EnumerableExtensions
{
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items)
        {
            action(item);
        }
    }
}
