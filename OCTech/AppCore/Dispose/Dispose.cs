/*
 * Guard returns its argument unchanged and throws ArgumentNullException for null.
 */
namespace OCTech.AppCore.Dispose;

public static class Dispose
{
    public static T Guard<T>(T value) => value ?? throw new ArgumentNullException(nameof(value));
}
