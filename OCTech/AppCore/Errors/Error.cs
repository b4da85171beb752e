/*
 * Describes an error to report: an optional exception, a message and a severity, all init-only,
 * defaulting to an empty message and ShowAlert.
 */
namespace OCTech.AppCore.Errors;

public enum ErrorSeverity
{
    LogOnly,

    ShowToast,

    ShowAlert,
}

public sealed class Error
{
    public Exception? Exception { get; init; }

    public string Message { get; init; } = string.Empty;

    public ErrorSeverity Severity { get; init; } = ErrorSeverity.ShowAlert;
}
