/*
 * Plain data holders for extras categories and products; each overrides ToString to give a
 * readable label.
 */
namespace OCTech.Utilities.Settings;

public class ExtrasCategory
{
    public string Caption { get; set; } = string.Empty;

    public override string ToString() => Caption;
}

public class ExtrasProduct
{
    public string Name { get; set; } = string.Empty;

    public string Id { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public string? Price { get; set; }

    public string Category { get; set; } = string.Empty;

    public string? Icon { get; set; }

    /// <summary>
    /// Without a price only the name shows, e.g. "Gauges"; with one, "Gauges (1.99)".
    /// </summary>
    public override string ToString() => Price is null ? Name : $"{Name} ({Price})";
}
