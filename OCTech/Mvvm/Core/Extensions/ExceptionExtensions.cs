namespace OCTech.Mvvm.Core.Extensions;

/// <summary>
/// Describes exceptions.
/// </summary>
public static class ExceptionExtensions
{
    /// <summary>Gets the messages of an exception and its inner exceptions, one after the other.</summary>
    public static string CollectAllMessages(this Exception exception)
    {
        var messages = new List<string>();
        for (Exception? e = exception; e != null; e = e.InnerException)
        {
            messages.Add(e.Message);
        }

        return string.Join(" -> ", messages);
    }
}
