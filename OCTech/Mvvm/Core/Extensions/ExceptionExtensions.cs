/*
 * Joins the message of an exception and of every inner exception with arrows, so an outer A
 * wrapping an inner B gives A -> B.
 */
namespace OCTech.Mvvm.Core.Extensions;

public static class ExceptionExtensions
{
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
