/*
 * Text entry that keeps the IPreferenceValidation it is constructed with. Its text-change override
 * defers to the base Entry, so the standard change handling still runs.
 */
namespace OBDFusion.Pages.Settings;

internal sealed class PreferenceValidationEntry : Entry
{
    private readonly IPreferenceValidation validation;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal PreferenceValidationEntry(IPreferenceValidation validation)
    {
        this.validation = validation;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected sealed override void OnTextChanged(string oldValue, string newValue)
    {
        base.OnTextChanged(oldValue, newValue);
    }
}
