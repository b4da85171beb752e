using CommunityToolkit.Mvvm.Messaging;
using OCTech.AppCore.CarScreen;
using OCTech.OBD2;
using OCTech.OBD2.Exceptions;
using OCTech.OBD2.TroubleCodes;
using OCTech.Utilities.Actions;

namespace OCTech.AppCore.Services;

/// <summary>
/// Gives the screens the app's scan tool and its common reads.
/// </summary>
public interface IScanToolHelperService
{
    /// <summary>Gets the scan tool.</summary>
    ScanTool Adapter { get; }

    /// <summary>Reads the trouble codes of the connected vehicle.</summary>
    /// <exception cref="NotConnectedException">There is no connection.</exception>
    Task<TroubleCodeGroup> TryReadTroubleCodesAsync(ReadCodeOptions options);
}

/// <summary>
/// Carries out what the user asks of the vehicle: connecting, and the car screen's actions that the licence and the connection allow.
/// </summary>
public interface IUserInitiatedActionHandler
{
    /// <summary>Gets what the user's licence allows.</summary>
    License CurrentLicense { get; }

    /// <summary>Gets a value indicating whether a real vehicle (not the simulation) is connected.</summary>
    bool IsInRealEnvironment { get; }

    /// <summary>Starts taking the user's requests.</summary>
    void StartEventsSubscription();

    /// <summary>Stops taking the user's requests.</summary>
    void StopEventsSubscription();

    /// <summary>Connects with the connection settings; a failure is shown as an alert unless <paramref name="isAutomaticConnection"/>.</summary>
    Task RequestInitializeScanToolAsync(bool isAutomaticConnection);

    /// <summary>Runs an action when the licence and the connection allow it; false when not.</summary>
    Task<bool> TryPerformUserInitiatedActionAsync(CarScreenAction action);
}

/// <inheritdoc />
public sealed class ScanToolHelperService(ScanTool scanTool) : IScanToolHelperService
{
    /// <inheritdoc />
    public ScanTool Adapter => scanTool;

    /// <inheritdoc />
    public Task<TroubleCodeGroup> TryReadTroubleCodesAsync(ReadCodeOptions options) => scanTool.ReadTroubleCodesAsync(options);
}

/// <inheritdoc />
public sealed class UserInitiatedActionHandler(ScanTool scanTool, ILicenseService licenseService, IMessenger messenger) : IUserInitiatedActionHandler
{
    bool isSubscribed;

    /// <inheritdoc />
    public License CurrentLicense => licenseService.CurrentLicense;

    /// <inheritdoc />
    public bool IsInRealEnvironment => BasicScanTool.IsRealConnection(scanTool.Status.ConnectionStatus);

    /// <inheritdoc />
    public void StartEventsSubscription() => isSubscribed = true;

    /// <inheritdoc />
    public void StopEventsSubscription() => isSubscribed = false;

    /// <inheritdoc />
    public async Task RequestInitializeScanToolAsync(bool isAutomaticConnection)
    {
        try
        {
            await scanTool.ConnectAsync();
        }
        catch (ObdConnectionException e) when (!isAutomaticConnection)
        {
            messenger.Send(new AlertMessage("Connection Failed", e.Message), nameof(AlertMessage));
        }
        catch (ObdConnectionException)
        {
        }
    }

    /// <inheritdoc />
    public Task<bool> TryPerformUserInitiatedActionAsync(CarScreenAction action)
    {
        if (!isSubscribed || (action.RequiredRealConnection && !IsInRealEnvironment) || (action.RequiredFileSystemContext && !CurrentLicense.AccessFiles))
        {
            return Task.FromResult(false);
        }

        messenger.Send(new UserInitiatedActionMessage(action));
        return Task.FromResult(true);
    }
}
