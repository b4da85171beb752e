namespace OCTech.Mvvm.ViewModels.Diagnostics;

/// <summary>
/// A trouble code as the diagnostics pages show it.
/// </summary>
public class TroubleCodeModel
{
    /// <summary>Gets or sets the full code, for example P0301.</summary>
    public string FullCode { get; set; } = string.Empty;
}
