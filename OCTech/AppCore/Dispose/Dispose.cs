namespace OCTech.AppCore.Dispose;

/// <summary>Checks arguments.</summary>
public static class Dispose
{
    /// <summary>Returns the value, or throws when it is null.</summary>
    public static T Guard<T>(T value) => value ?? throw new ArgumentNullException(nameof(value));
}
