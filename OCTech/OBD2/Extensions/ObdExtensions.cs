/*
 * Formats bytes as space-separated upper-case hex, e.g. {0x41, 0x0C} gives "41 0C".
 */
using OCTech.OBD2.Type;

namespace OCTech.OBD2.Extensions;

public static class ObdExtensions
{
    public static string ToHex(this IEnumerable<byte> bytes) => string.Join(' ', bytes.Select(b => b.ToString("X2")));
}
