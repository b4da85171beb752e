namespace OCTech.AppCore.Dispose;

/// <summary>Checks arguments.</summary>
public static class Dispose
{
    public static T Guard<T>(T value) => value ?? throw new ArgumentNullException(nameof(value));
}
