/*
 * Logs errors through the injected logger and shows them in an alert on the top page of the first
 * window. Every public method ends in LogError, ShowAsync or both, and LogError also keeps the
 * exception as LastException. The void methods start the alert without waiting for it, while the
 * Task methods return it.
 */
using Microsoft.Extensions.Logging;
using OCTech.AppCore.Errors;
using OCTech.AppCore.Services;

namespace OBDFusion.Services;

/// <summary>
/// Logs errors and shows them in an alert on the page the user is on.
/// </summary>
public sealed class ErrorService(ILogger<ErrorService> logger) : IErrorService
{
    public Exception? LastException { get; set; }

    public void Handle(Exception exception) => HandleError(exception);

    public void Handle(Error error)
    {
        if (error.Exception != null)
        {
            LogError(error.Exception);
        }

        // An empty message falls back to the exception's message. If both are empty, or the
        // severity is LogOnly, the error is only logged.
        var message = string.IsNullOrEmpty(error.Message) ? error.Exception?.Message : error.Message;
        if (error.Severity != ErrorSeverity.LogOnly && !string.IsNullOrEmpty(message))
        {
            _ = ShowAsync("Error", message);
        }
    }

    public void HandleError(Exception exception) => _ = HandleErrorAsync(exception);

    public void HandleError(string message, Exception exception)
    {
        LogError(exception);
        _ = ShowAsync(message, exception.Message);
    }

    public Task HandleErrorAsync(Exception exception)
    {
        LogError(exception);
        return ShowAsync("Error", exception.Message);
    }

    public Task HandleNonFatalAsync(Exception exception, string message)
    {
        LogError(exception);
        return ShowAsync("Error", message);
    }

    public Task ShowError(Exception exception) => HandleErrorAsync(exception);

    public void ShowError(string title, Exception exception) => HandleError(title, exception);

    public void ShowError(string title, string message) => _ = ShowAsync(title, message);

    public void LogError(Exception exception)
    {
        LastException = exception;
        logger.LogError(exception, "{Message}", exception.Message);
    }

    /// <summary>
    /// Runs on the main thread because the alert is UI. With no window or page it completes at once
    /// and shows nothing.
    /// </summary>
    static Task ShowAsync(string title, string message) =>
        MainThread.InvokeOnMainThreadAsync(() => Application.Current?.Windows.FirstOrDefault()?.TopPage?.DisplayAlert(title, message, "OK") ?? Task.CompletedTask);
}
