namespace OCTech.Utilities.Settings;

/// <summary>A category of the extras store.</summary>
public class ExtrasCategory
{
    public string Caption { get; set; } = string.Empty;

    public override string ToString() => Caption;
}

/// <summary>A product of the extras store.</summary>
public class ExtrasProduct
{
    public string Name { get; set; } = string.Empty;

    public string Id { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public string? Price { get; set; }

    public string Category { get; set; } = string.Empty;

    public string? Icon { get; set; }

    public override string ToString() => Price is null ? Name : $"{Name} ({Price})";
}
