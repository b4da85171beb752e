/*
 * Runs actions so that any exception they throw goes to ShowError instead of the caller; the
 * second overload does the same for an exception handler.
 */
namespace OCTech.AppCore.Services;

public static class ErrorServiceExtensions
{
    public static async Task Invoke(this IErrorService errorService, Func<Task> action)
    {
        try
        {
            await action();
        }
        catch (Exception exception)
        {
            await errorService.ShowError(exception);
        }
    }

    public static Task Invoke(this IErrorService errorService, Func<Exception, Task> handler, Exception exception) => errorService.Invoke(() => handler(exception));
}
