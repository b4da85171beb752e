/*
 * Flattens a trouble code and its saved memo and explanation into one editable model, and saves
 * those two notes back under the code.
 */
using OCTech.OBD2.TroubleCodes;
using OCTech.Utilities.SavedCodes;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

public class TroubleCodeModel
{
    public string FullCode { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;

    public string Status { get; set; } = string.Empty;

    public string Memo { get; set; } = string.Empty;

    public string Explanation { get; set; } = string.Empty;

    public static TroubleCodeModel From(TroubleCode code)
    {
        // Reads any saved notes for this code; Memo and Explanation come from that result.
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

    /// <summary>
    /// Saves under FullCode, so the notes attach to the code and not to this object.
    /// </summary>
    public Task SaveMemoAsync() => SavedTroubleCodes.SaveAsync(FullCode, Memo, Explanation);

    public override string ToString() => $"{FullCode} {Status} {Description}";
}
