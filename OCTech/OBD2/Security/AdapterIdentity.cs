/*
 * Holds an adapter's version text and optional description. Parse normalizes both, and IsStn flags
 * STN/OBDLink versions by a case-insensitive substring match.
 */
namespace OCTech.OBD2.Security;

public sealed record AdapterIdentity(string Version, string? Description)
{
    static readonly string[] GenuineElmVersions = ["1.0", "1.0a", "1.1", "1.2", "1.2a", "1.3", "1.3a", "1.4", "1.4b", "2.0", "2.1", "2.2", "2.3"];

    public bool IsStn => Version.Contains("STN", StringComparison.OrdinalIgnoreCase) || Version.Contains("OBDLink", StringComparison.OrdinalIgnoreCase);

    public static AdapterIdentity Parse(string version, string? description) =>
        new(version.Trim(), string.IsNullOrWhiteSpace(description) || description.Trim() == "?" ? null : description.Trim());

    public override string ToString() => Description is null ? Version : $"{Version} ({Description})";
}
