namespace OCTech.AppCore.Connection;

/// <summary>Reports the steps of a connection to the adapter, for the connection progress dialog.</summary>
public class ConnectionProgressHandler
{
    public event EventHandler<string>? ProgressChanged;

    public string Status { get; private set; } = string.Empty;

    public void Report(string status)
    {
        Status = status;
        ProgressChanged?.Invoke(this, status);
    }
}
