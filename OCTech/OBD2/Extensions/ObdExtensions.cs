using OCTech.OBD2.TroubleCodes;
using OCTech.OBD2.Type;

namespace OCTech.OBD2.Extensions;

/// <summary>Helpers for showing scan tool results.</summary>
public static class ObdExtensions
{
    /// <summary>Formats bytes as spaced hex, e.g. "41 0C 1A F8".</summary>
    public static string ToHex(this IEnumerable<byte> bytes) => string.Join(' ', bytes.Select(b => b.ToString("X2")));

    /// <summary>Gets a one-line text for a code, e.g. "P0301 (pending) - Cylinder 1 misfire detected".</summary>
    public static string ToDisplayText(this TroubleCode code) =>
        code.Type == TroubleCodeType.Stored ? $"{code.Code} - {code.Description}" : $"{code.Code} ({code.Type.ToString().ToLowerInvariant()}) - {code.Description}";

    /// <summary>Gets the codes ordered for display: stored first, then pending and permanent, each by code.</summary>
    public static IEnumerable<TroubleCode> ForDisplay(this TroubleCodeGroup group) => group.Codes.OrderBy(c => c.Type).ThenBy(c => c.Code, StringComparer.Ordinal);
}
