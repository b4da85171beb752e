/*
 * Invoke runs an action on a value and returns that value for chaining; ThrowIfNull throws on
 * null.
 */
namespace OCTech.AppCore.Extensions;

public static class Extensions
{
    public static T Invoke<T>(this T self, Action<T> action)
    {
        action(self);
        return self;
    }

    public static T ThrowIfNull<T>(this T? self) where T : class => self ?? throw new ArgumentNullException(nameof(self));
}

public static class ConverterExtensions
{
    public static T? GetFromResource<T>(string key) where T : class =>
        Application.Current?.Resources.TryGetValue(key, out var value) == true ? value as T : null;
}
