namespace OBDFusion.Pages.Settings;

/// <summary>
/// Represents a preference validation for integer values.
/// </summary>
internal sealed partial class IntPreferenceValidation : IPreferenceValidation
{
    private readonly int minimumValue;
    private readonly int maximumValue;

    /// <summary>
    /// Sets the minimum value of the preference.
    /// </summary>
    internal required int MinimumValue
    {
        init => minimumValue = value;
    }

    /// <summary>
    /// Sets the maximum value of the preference.
    /// </summary>
    internal required int MaximumValue
    {
        init => maximumValue = value;
    }
}
