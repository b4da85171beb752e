using OCTech.OBD2.TroubleCodes;
using OCTech.OBD2.Type;

namespace OCTech.OBD2.Extensions;

/// <summary>Helpers for showing scan tool results.</summary>
public static class ObdExtensions
{
    public static string ToHex(this IEnumerable<byte> bytes) => string.Join(' ', bytes.Select(b => b.ToString("X2")));

    public static string ToDisplayText(this TroubleCode code) =>
        code.Type == TroubleCodeType.Stored ? $"{code.Code} - {code.Description}" : $"{code.Code} ({code.Type.ToString().ToLowerInvariant()}) - {code.Description}";

    public static IEnumerable<TroubleCode> ForDisplay(this TroubleCodeGroup group) => group.Codes.OrderBy(c => c.Type).ThenBy(c => c.Code, StringComparer.Ordinal);
}
