namespace OCTech.AppCore.Errors;

/// <summary>
/// How an error is shown to the user.
/// </summary>
public enum ErrorSeverity
{
    /// <summary>Only logged.</summary>
    LogOnly,

    /// <summary>Shown as a short toast.</summary>
    ShowToast,

    /// <summary>Shown as an alert.</summary>
    ShowAlert,
}

/// <summary>
/// An error to report through <see cref="Services.IErrorService"/>.
/// </summary>
public sealed class Error
{
    /// <summary>Gets the exception, if any.</summary>
    public Exception? Exception { get; init; }

    /// <summary>Gets the message shown to the user.</summary>
    public string Message { get; init; } = string.Empty;

    /// <summary>Gets how the error is shown.</summary>
    public ErrorSeverity Severity { get; init; } = ErrorSeverity.ShowAlert;
}
