namespace OCTech.AppCore.Extensions;

/// <summary>Small helpers the views and view models share.</summary>
public static class Extensions
{
    public static T Invoke<T>(this T self, Action<T> action)
    {
        action(self);
        return self;
    }

    /// <summary>Returns the object, or throws when it is null.</summary>
    public static T ThrowIfNull<T>(this T? self) where T : class => self ?? throw new ArgumentNullException(nameof(self));
}

/// <summary>Reads values from the app's resources.</summary>
public static class ConverterExtensions
{
    /// <summary>Gets a resource of the app by key, or null when there is none.</summary>
    public static T? GetFromResource<T>(string key) where T : class =>
        Application.Current?.Resources.TryGetValue(key, out var value) == true ? value as T : null;
}
