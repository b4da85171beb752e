/*
 * Base for diagnostic screens that read from the vehicle. Subclasses supply ReadAsync, and
 * RunAsync turns its result or a known connection error into the Status text. Focus starts a
 * refresh by default.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.Interfaces;
using OCTech.OBD2;
using OCTech.OBD2.Exceptions;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

public abstract class VehicleReadingViewModel(ScanTool scanTool) : ObservableObject, ILifecycleResponder
{
    public const string NotConnectedMessage = "No adapter connected. Connect to the vehicle first.";

    string status = string.Empty;

    protected ScanTool ScanTool { get; } = scanTool;

    public string Status
    {
        get => status;
        protected set => SetProperty(ref status, value);
    }

    public virtual void OnSetup()
    {
    }

    public virtual void OnTearDown()
    {
    }

    public virtual void OnFocused() => _ = RefreshAsync();

    public virtual void OnLostFocus()
    {
    }

    public Task RefreshAsync() => RunAsync(ReadAsync);

    protected abstract Task<string> ReadAsync();

    /// <summary>
    /// Without a connection the request is not run. A NotConnectedException shows the standard
    /// message, connection and response errors show their own message, and any other exception
    /// reaches the caller.
    /// </summary>
    protected async Task RunAsync(Func<Task<string>> request)
    {
        if (!ScanTool.IsConnected)
        {
            Status = NotConnectedMessage;
            return;
        }

        Status = "Reading...";
        try
        {
            Status = await request();
        }
        catch (NotConnectedException)
        {
            Status = NotConnectedMessage;
        }
        catch (Exception e) when (e is ObdConnectionException or ObdResponseException)
        {
            Status = e.Message;
        }
    }
}
