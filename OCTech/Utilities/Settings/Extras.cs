namespace OCTech.Utilities.Settings;

/// <summary>
/// A category of the extras store.
/// </summary>
public class ExtrasCategory
{
    /// <summary>Gets or sets the caption of the category.</summary>
    public string Caption { get; set; } = string.Empty;
}

/// <summary>
/// A product of the extras store.
/// </summary>
public class ExtrasProduct
{
    /// <summary>Gets or sets the product's name.</summary>
    public string Name { get; set; } = string.Empty;
}
