using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.Core.Resources;

public sealed partial class DefaultBindings
{
    DefaultBindings()
    {
        Language["KEY_SETUP_ASSISTANT_MEASUREMENT_SYSTEM_METRIC"] = "Metric";
        Language["KEY_SETUP_ASSISTANT_MEASUREMENT_SYSTEM_IMPERIAL"] = "Imperial";
        foreach (var banner in new[] { "Let's get Connected", "Enter Connection Details", "Let's get Simulated" })
        {
            Language[banner] = banner;
        }
    }

    /// <summary>Gets the measurement system values are shown in.</summary>
    public string MeasurementSystem => AppInformationCache.Instance.IsMetric ? "Metric" : "Imperial";
}
