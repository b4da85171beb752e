namespace OCTech.AppCore.Services;

/// <summary>Runs work and reports what it throws.</summary>
public static class ErrorServiceExtensions
{
    /// <summary>Runs an action; shows the exception it throws.</summary>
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

    /// <summary>Runs a handler with an exception, e.g. to show it.</summary>
    public static Task Invoke(this IErrorService errorService, Func<Exception, Task> handler, Exception exception) => errorService.Invoke(() => handler(exception));
}
