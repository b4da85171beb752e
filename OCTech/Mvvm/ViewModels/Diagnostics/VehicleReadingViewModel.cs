using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.Interfaces;
using OCTech.OBD2;
using OCTech.OBD2.Exceptions;

namespace OCTech.Mvvm.ViewModels.Diagnostics;

/// <summary>
/// A page's view model that reads the vehicle when its page is shown, and says how the read went in <see cref="Status"/>.
/// </summary>
public abstract class VehicleReadingViewModel(ScanTool scanTool) : ObservableObject, ILifecycleResponder
{
    /// <summary>What the page says when no vehicle is connected.</summary>
    public const string NotConnectedMessage = "No adapter connected. Connect to the vehicle first.";

    string status = string.Empty;

    /// <summary>Gets the scan tool that reads the vehicle.</summary>
    protected ScanTool ScanTool { get; } = scanTool;

    /// <summary>Gets how the last read went.</summary>
    public string Status
    {
        get => status;
        protected set => SetProperty(ref status, value);
    }

    /// <inheritdoc />
    public virtual void OnSetup()
    {
    }

    /// <inheritdoc />
    public virtual void OnTearDown()
    {
    }

    /// <inheritdoc />
    public virtual void OnFocused() => _ = RefreshAsync();

    /// <inheritdoc />
    public virtual void OnLostFocus()
    {
    }

    /// <summary>Reads the vehicle again.</summary>
    public Task RefreshAsync() => RunAsync(ReadAsync);

    /// <summary>Reads what the page shows; returns the status to show.</summary>
    protected abstract Task<string> ReadAsync();

    /// <summary>Runs a request to the vehicle, showing its outcome, or that there is no connection, or why it failed.</summary>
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
