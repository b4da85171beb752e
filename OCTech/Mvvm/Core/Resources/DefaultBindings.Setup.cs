/*
 * Reports the measurement system name from the cached metric flag.
 */
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.Core.Resources;

public sealed partial class DefaultBindings
{
    public string MeasurementSystem => AppInformationCache.Instance.IsMetric ? "Metric" : "Imperial";
}
