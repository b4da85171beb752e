namespace OCTech.Mvvm.Core.Primitives;

/// <summary>The measurement systems a device's locale can use.</summary>
public enum DeviceLocale
{
    Metric,

    Imperial,
}
