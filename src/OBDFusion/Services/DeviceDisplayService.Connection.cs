using OCTech.OBD2.Adapters;

namespace OBDFusion.Services;

sealed partial class DeviceDisplayService
{
    EventHandler? displayInfoChanged;

    /// <summary>
    /// Handles a change of the connection state. Shows or hides the status bar and, once disconnected, lets the screen sleep again as it did before connecting.
    /// </summary>
    async void Connection_OnConnectionStateChanged(object? sender, ConnectionStateChangedEventArgs e)
    {
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            ShowOrHideStatusBar();

            if (e.NewState == ConnectionState.Disconnected && keepScreenOnCounter > 0)
            {
                keepScreenOnCounter = 0;
                DeviceDisplay.Current.KeepScreenOn = screenEnabledBeforeConnecting;
            }
        });
    }
}
