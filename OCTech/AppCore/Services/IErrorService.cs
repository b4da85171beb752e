/*
 * Contract for recording the last exception and for reporting errors, by logging them, handling
 * them or showing them, in both synchronous and asynchronous forms.
 */
using OCTech.AppCore.Errors;

namespace OCTech.AppCore.Services;

public interface IErrorService
{
    Exception? LastException { get; set; }

    void Handle(Exception exception);

    void Handle(Error error);

    void HandleError(Exception exception);

    void HandleError(string message, Exception exception);

    Task HandleErrorAsync(Exception exception);

    Task HandleNonFatalAsync(Exception exception, string message);

    Task ShowError(Exception exception);

    void ShowError(string title, Exception exception);

    void ShowError(string title, string message);

    void LogError(Exception exception);
}
