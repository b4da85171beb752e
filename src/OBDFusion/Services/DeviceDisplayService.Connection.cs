/*
 * When the connection state changes, updates the status bar on the main thread. On a disconnect
 * with keep-screen-on requests counted, it clears the count and restores the screen setting from
 * before connecting.
 */
using OCTech.OBD2.Adapters;

namespace OBDFusion.Services;

sealed partial class DeviceDisplayService
{
    EventHandler? displayInfoChanged;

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
