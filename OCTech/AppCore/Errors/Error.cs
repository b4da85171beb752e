namespace OCTech.AppCore.Errors;

/// <summary>How an error is shown to the user.</summary>
public enum ErrorSeverity
{
    LogOnly,

    ShowToast,

    ShowAlert,
}

/// <summary>An error to report through <see cref="Services.IErrorService"/>.</summary>
public sealed class Error
{
    public Exception? Exception { get; init; }

    public string Message { get; init; } = string.Empty;

    public ErrorSeverity Severity { get; init; } = ErrorSeverity.ShowAlert;
}
