using OCTech.OBD2.TroubleCodes;
using OCTech.Utilities.SavedCodes;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

/// <summary>
/// A trouble code as the diagnostics pages show it.
/// </summary>
public class TroubleCodeModel
{
    /// <summary>Gets or sets the full code, for example P0301.</summary>
    public string FullCode { get; set; } = string.Empty;

    /// <summary>Gets or sets what the code means.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets whether the code is stored, pending or permanent.</summary>
    public string Status { get; set; } = string.Empty;

    /// <summary>Gets or sets the user's memo on the code.</summary>
    public string Memo { get; set; } = string.Empty;

    /// <summary>Gets or sets the user's explanation of the code.</summary>
    public string Explanation { get; set; } = string.Empty;

    /// <summary>Makes the model of a code read from the vehicle, with the memo and explanation saved for it.</summary>
    public static TroubleCodeModel From(TroubleCode code)
    {
        var saved = SavedTroubleCodes.Get(code.Code);
        return new TroubleCodeModel
        {
            FullCode = code.Code,
            Description = code.Description,
            Status = code.Type.ToString(),
            Memo = saved.Memo,
            Explanation = saved.Explanation,
        };
    }

    /// <summary>Stores the memo and explanation of the code.</summary>
    public Task SaveMemoAsync() => SavedTroubleCodes.SaveAsync(FullCode, Memo, Explanation);

    /// <inheritdoc />
    public override string ToString() => $"{FullCode} {Status} {Description}";
}
