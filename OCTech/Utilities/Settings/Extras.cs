namespace OCTech.Utilities.Settings;

/// <summary>
/// A category of the extras store.
/// </summary>
public class ExtrasCategory
{
    /// <summary>Gets or sets the caption of the category.</summary>
    public string Caption { get; set; } = string.Empty;

    /// <inheritdoc />
    public override string ToString() => Caption;
}

/// <summary>
/// A product of the extras store.
/// </summary>
public class ExtrasProduct
{
    /// <summary>Gets or sets the product's name.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets the store's id of the product.</summary>
    public string Id { get; set; } = string.Empty;

    /// <summary>Gets or sets what the product gives.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets the price shown, or null when the product is free.</summary>
    public string? Price { get; set; }

    /// <summary>Gets or sets the caption of the product's category.</summary>
    public string Category { get; set; } = string.Empty;

    /// <summary>Gets or sets the product's icon.</summary>
    public string? Icon { get; set; }

    /// <inheritdoc />
    public override string ToString() => Price is null ? Name : $"{Name} ({Price})";
}
