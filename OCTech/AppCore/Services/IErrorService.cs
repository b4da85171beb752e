using OCTech.AppCore.Errors;

namespace OCTech.AppCore.Services;

/// <summary>
/// Logs errors and shows them to the user.
/// </summary>
public interface IErrorService
{
    /// <summary>Gets the last exception that was reported.</summary>
    Exception? LastException { get; set; }

    /// <summary>Logs an exception and shows it.</summary>
    void Handle(Exception exception);

    /// <summary>Logs an error and shows it as its severity says.</summary>
    void Handle(Error error);

    /// <summary>Logs an exception and shows it.</summary>
    void HandleError(Exception exception);

    /// <summary>Logs an exception and shows it with a message.</summary>
    void HandleError(string message, Exception exception);

    /// <summary>Logs an exception and shows it, once the user has seen it.</summary>
    Task HandleErrorAsync(Exception exception);

    /// <summary>Logs an exception that the app recovers from and tells the user.</summary>
    Task HandleNonFatalAsync(Exception exception, string message);

    /// <summary>Shows an exception.</summary>
    Task ShowError(Exception exception);

    /// <summary>Shows an exception under a title.</summary>
    void ShowError(string title, Exception exception);

    /// <summary>Shows a message under a title.</summary>
    void ShowError(string title, string message);

    /// <summary>Only logs an exception.</summary>
    void LogError(Exception exception);
}
