using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.Core.Resources;

public sealed partial class DefaultBindings
{
    /// <summary>Gets the measurement system values are shown in.</summary>
    public string MeasurementSystem => AppInformationCache.Instance.IsMetric ? "Metric" : "Imperial";
}
