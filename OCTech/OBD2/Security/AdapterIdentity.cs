namespace OCTech.OBD2.Security;

/// <summary>What the adapter says it is (ATZ/ATI and AT@1), and whether that looks like a counterfeit ELM327.</summary>
/// <param name="Version">The identity line, e.g. "ELM327 v1.5" or "STN2120 v5.6.5".</param>
/// <param name="Description">The device description (AT@1), or null when the adapter does not support it.</param>
public sealed record AdapterIdentity(string Version, string? Description)
{
    static readonly string[] GenuineElmVersions = ["1.0", "1.0a", "1.1", "1.2", "1.2a", "1.3", "1.3a", "1.4", "1.4b", "2.0", "2.1", "2.2", "2.3"];

    public bool IsStn => Version.Contains("STN", StringComparison.OrdinalIgnoreCase) || Version.Contains("OBDLink", StringComparison.OrdinalIgnoreCase);

    public bool IsLikelyClone
    {
        get
        {
            int at = Version.IndexOf("ELM327 v", StringComparison.OrdinalIgnoreCase);
            if (at < 0 || IsStn) return false;
            string v = Version[(at + 8)..].Split(' ')[0];
            return !GenuineElmVersions.Contains(v, StringComparer.OrdinalIgnoreCase) || (v == "2.1" && Description is null);
        }
    }

    public static AdapterIdentity Parse(string version, string? description) =>
        new(version.Trim(), string.IsNullOrWhiteSpace(description) || description.Trim() == "?" ? null : description.Trim());

    public override string ToString() => Description is null ? Version : $"{Version} ({Description})";
}
