namespace OCTech.AppCore.Connection;

/// <summary>
/// Reports the steps of a connection to the adapter, for the connection progress dialog.
/// </summary>
public class ConnectionProgressHandler
{
    /// <summary>Raised when the step or its text changes.</summary>
    public event EventHandler<string>? ProgressChanged;

    /// <summary>Gets the text of the current step.</summary>
    public string Status { get; private set; } = string.Empty;

    /// <summary>Reports a step.</summary>
    public void Report(string status)
    {
        Status = status;
        ProgressChanged?.Invoke(this, status);
    }
}
