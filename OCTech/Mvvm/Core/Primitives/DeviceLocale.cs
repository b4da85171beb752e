/*
 * Two measurement systems a device can use, metric or imperial.
 */
namespace OCTech.Mvvm.Core.Primitives;

public enum DeviceLocale
{
    Metric,

    Imperial,
}
