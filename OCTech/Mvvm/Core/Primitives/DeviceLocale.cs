namespace OCTech.Mvvm.Core.Primitives;

/// <summary>
/// The measurement systems a device's locale can use.
/// </summary>
public enum DeviceLocale
{
    /// <summary>Metric units.</summary>
    Metric,

    /// <summary>Imperial units.</summary>
    Imperial,
}
