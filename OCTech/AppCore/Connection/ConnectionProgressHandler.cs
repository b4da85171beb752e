/*
 * Stores the latest connection status in Status and then raises ProgressChanged with it, so later
 * readers still see the last report.
 */
namespace OCTech.AppCore.Connection;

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
