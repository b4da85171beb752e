/*
 * Carries out the actions an alert asks for: a closeable dialog, speech, a siren sound and
 * vibration. Each enabled action is started as a task, a loading spinner is then shown, and the
 * spinner closes once every task has finished. Speech and vibration run only while trip statistics
 * hold a connection record. Failures are recorded in the error service rather than thrown to the
 * caller.
 */
using CommunityToolkit.Maui.Core.Primitives;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using OCTech.AppCore;
using OCTech.AppCore.Alerts;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.Notifications;
using OCTech.AppCore.Services;
using OCTech.Resources.Resources;
using OCTech.Utilities.Settings;
using OCTech.Utilities.TripManagement;
using Plugin.Maui.Audio;
using Preferences = OCTech.Utilities.Settings.Preferences;

namespace OBDFusion.Services;

public sealed class MauiAlertNotifier(IDialogService dialogService
                                                    , INotificationService notificationService
                                                    , ITripManager tripManager
                                                    , Preferences preferences
                                                    , IErrorService errorService) : IAlertNotifier
{
    private readonly IDialogService dialogService = dialogService;
    private readonly INotificationService notificationService = notificationService;
    private readonly ITripManager tripManager = tripManager;
    private readonly Preferences preferences = preferences;
    private readonly IErrorService errorService = errorService;

    /// <summary>
    /// Speaks the alert's text using the volume, pitch and voice saved in the trip preferences.
    /// </summary>
    private async Task TextToSpeech(AlertState alertState)
    {
        try
        {
            // With no connection record nothing is spoken, even when speech is enabled for the
            // alert.
            if (tripManager is not null
                && tripManager.TripStatistics?.ConnectionStatsRecord is not null)
            {
                if (alertState.IsTextToSpeechEnabled)
                {
                    SpeechOptions options = await SpeechHelper.GetSpeechOptions(tripManager.TripStatistics.PreferencesRecord);
                    await Microsoft.Maui.Media.TextToSpeech.Default.SpeakAsync(alertState.ToString(), options);
                }
            }
        }
        catch (Exception ex)
        {
            // Caught here, so a speech failure does not fail the other alert tasks.
            errorService.LastException = ex;
        }
    }

    private void Vibrate()
    {
        if (tripManager is not null
               && tripManager.TripStatistics?.ConnectionStatsRecord is not null)
        {
            // A missing setting counts as enabled. A stored value that is not "True" or "False"
            // makes bool.Parse throw, and the error reaches PlayAlertAsync through Task.WhenAll.
            bool isVibrateEnabled = bool.Parse(preferences.Get(nameof(SettingsViewModel.IsVibrationEnabled), bool.TrueString));
            if (isVibrateEnabled)
            {
                Vibration.Default.Vibrate(System.TimeSpan.FromMilliseconds(500));
            }
        }
    }

    /// <summary>
    /// Plays the packaged siren file once and waits a length that depends on the alert state. The
    /// stream and player are disposed when this method returns.
    /// </summary>
    private async Task PlaySoundAsync(AlertState alertState)
    {
        try
        {
            if (alertState is not null)
            {
                if (alertState.IsSoundEnabled)
                {
                    string alertSoundSetting = preferences.Get(nameof(SettingsViewModel.NotificationSound), string.Empty);

                    IAudioManager audioManager = AudioManager.Current;
                    using Stream streamResource = await FileSystem.OpenAppPackageFileAsync("OBD_Vehicle_Alert_Siren.mp3");
                    // Or from a stream
                    // Load a file by passing in a stream (e.g assets, http etc.)
                    using IAudioPlayer player = audioManager.CreatePlayer(streamResource);

                    // The wait is the beep length for Critical, Red, Yellow and Orange, otherwise
                    // the pause length. For example, Critical waits 800 ms, Yellow waits 300 ms
                    // and any other state waits 200 ms.
                    int beepLength = (alertState.State == State.Critical) ? 800 : 300;
                    int pauseLength = (alertState.State == State.Critical) ? 100 : 200;
                    int waitTimeout = pauseLength;
                    if (alertState.State is State.Critical or State.Red or State.Yellow or State.Orange)
                    {
                        waitTimeout = beepLength;
                    }

                    await PlaySoundAsync(player, waitTimeout);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Restarts playback from the start, then waits until playback ends or the timeout passes,
    /// whichever comes first.
    /// </summary>
    private async Task PlaySoundAsync(IAudioPlayer player, int waitTimeout)
    {
        try
        {
            if (player is not null)
            {
                // The handler is attached before Play so that a very short clip cannot end before
                // it is observed.
                TaskCompletionSource tcs = new();
                player.PlaybackEnded += (object? sender, EventArgs e) => tcs.TrySetResult();
                player.Stop();
                player.Seek(0.0);
                player.Play();
                using CancellationTokenSource cancellationTokenSource = new(TimeSpan.FromMilliseconds(waitTimeout));
                using CancellationTokenRegistration registration = cancellationTokenSource.Token.Register(() => tcs.TrySetResult());

                await tcs.Task;
            }
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Every enabled action is started before the spinner is shown, so the actions and the spinner
    /// run together.
    /// </summary>
    public async Task PlayAlertAsync(AlertState alertState, AlertActionSettings actionSettings)
    {
        List<Task> tasks = [];
        try
        {
            if (alertState is not null && actionSettings is not null)
            {
                if (actionSettings.DisplayAlert)
                {
                    // Falls back to generic title and dismiss strings when the alert has no PID or
                    // dismiss text.
                    tasks.Add(dialogService.ShowCloseableAlertAsync(alertState.Pid?.Name ?? Strings.Title_Alert
                                                                            , alertState.ToString()
                                                                            , alertState.DimissText ?? Strings.Dismiss
                                                                            , null
                                                                            , true));
                }

                if (actionSettings.TextToSpeech)
                {
                    tasks.Add(Task.Run(() => TextToSpeech(alertState)));
                }

                if (actionSettings.PlaySound)
                {
                    tasks.Add(PlaySoundAsync(alertState));
                }

                if (actionSettings.Vibrate)
                {
                    tasks.Add(Task.Run(Vibrate));
                }

                ICloseableMessageDialog loadingPopup = await dialogService.ShowSpinning(Strings.Alert, Strings.Loading);
                try
                {
                    // The dialog task is included, so the spinner stays open until that task
                    // completes as well.
                    await Task.WhenAll(tasks).ConfigureAwait(true);
                }
                finally
                {
                    // Runs in finally so the spinner closes even when one of the actions throws.
                    loadingPopup?.Close();
                }
            }
        }
        catch (Exception ex)
        {
            errorService.LastException = ex;
        }
    }
}
