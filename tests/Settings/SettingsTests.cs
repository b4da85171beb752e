/*
 * Drives the settings pages through CarSession and checks that each choice reaches the stored
 * preferences or the service that uses it. The areas covered are general options and language,
 * units, logged parameters, speech, cloud sync, scan tool options, protocol, help, appearance,
 * alerts and extras. Commands such as tap, set, type and back are sent as text. Assertions read
 * either the returned screen text or settings objects taken from the session. AlertThreshold is
 * also tested on its own as a function of its warning, alarm and a value.
 */
using Dropbox.Api;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using OBDFusion.Services;
using OCTech.AppCore;
using OCTech.AppCore.Alerts;
using OCTech.OBD2.Communications;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Settings;
using OCTech.Utilities.Sync;
using Plugin.InAppBilling;
using Plugin.Maui.Audio;

namespace OBDFusion.Tests;

public sealed class SettingsTests
{
    [Fact]
    public void GeneralSettingsAreStoredAndTheLanguageChangesTheTexts()
    {
        using var car = new CarSession();
        car.Send("tap Settings", "tap General", "tap Dark mode", "set Smoothing High", "set Language Deutsch", "back", "back");
        var general = car.Get<Preferences>().General;
        // Both values are compared as one tuple, so a failure shows the pair.
        Assert.Equal((true, OCTech.Utilities.Settings.Dashboards.DashboardGaugeSmoothing.High), (general.DashboardForceDarkMode.Value, general.DashboardGaugeSmoothing.Value));
        // After the language is changed, the General entry of Settings shows its translated label.
        Assert.Contains("[Allgemein]", car.Send("tap Settings"));
    }

    [Fact]
    public void TheUnitSystemChangesTheValuesReadAndIsLockedWhileConnected()
    {
        using var car = new CarSession();
        car.Send("tap Settings", "tap Units", "set Unit system Imperial");
        // Once Imperial is chosen, reading speed PID 0x0D returns mph.
        Assert.Equal("mph", car.Connect().Get<ScanTool>().ReadPIDAsync(StandardPIDs.Get(0x0D)!).Result!.Unit);
        // While connected, the units page shows the lock message, and trying to set speed to km/h
        // leaves it at miles per hour.
        car.WaitFor("Disconnect to change the units.");
        Assert.Contains("Speed: miles per hour", car.Send("set Speed kilometres per hour"));
    }

    [Fact]
    public void LoggingChoosesTheParametersToLogAndTheAutoSave()
    {
        using var car = new CarSession();
        car.Send("tap Settings", "tap Logging");
        car.WaitFor("Search parameters");
        // Searching for throttle hides Engine speed from the parameter list.
        Assert.DoesNotContain("Engine speed", car.Send("type Search parameters throttle"));
        car.Send("tap Throttle position", "tap Auto-save log");
        var pids = car.Get<Preferences>().PIDs;
        // Throttle position is stored under 0111. A single tap on Auto-save log leaves AutoSaveLog
        // false.
        Assert.Equal((true, false), (pids.LoggedPIDs.Contains("0111"), pids.AutoSaveLog));
    }

    [Fact]
    public void SpeechSettingsGiveTheVoiceAndPitchOfTheSpokenAlerts()
    {
        using var car = new CarSession();
        car.Send("tap Settings", "tap Speech");
        car.WaitFor("Volume");
        car.Send("set Voice Daniel (en-GB)", "set Pitch 1.5");
        var options = SpeechHelper.GetSpeechOptions(car.Get<Preferences>().Speech).Result;
        Assert.Equal(("Daniel", 1.5f), (options.Locale!.Name, options.Pitch!.Value));
    }

    [Fact]
    public void CloudSyncCopiesTheFilesToDropboxAndShowsTheErrorWhenOffline()
    {
        using var car = new CarSession();
        // A log file is written under the app's data directory, so the sync has something to copy.
        Directory.CreateDirectory(Path.Combine(car.App.DataDirectory, "Logs"));
        File.WriteAllText(Path.Combine(car.App.DataDirectory, "Logs", "trip.csv"), "rpm");
        car.Send("tap Settings", "tap Cloud Sync", "tap Cloud Sync");
        // Polls until the file appears at the same relative path under DropboxClient.Folder and
        // sync reports itself enabled.
        Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(DropboxClient.Folder, "Logs", "trip.csv")) && car.Get<ICloudSyncService>().IsSyncEnabled, 5000));
        // With no network, turning on automatic sync shows the no-Internet message. The network is
        // restored in finally because the setting is process-wide.
        Connectivity.SetStandInNetwork(NetworkAccess.None);
        try
        {
            car.Send("tap Automatic Sync");
            car.WaitFor("there is no Internet connection");
        }
        finally
        {
            Connectivity.SetStandInNetwork(NetworkAccess.Internet, ConnectionProfile.WiFi);
        }
    }

    [Fact]
    public void AdvancedRowsWriteTheScanToolSettingsAndRefuseText()
    {
        using var car = new CarSession();
        // Both non-numeric text and 99999999999 leave the retries at 1. The number is larger than
        // int.MaxValue, 2147483647.
        Assert.Contains("Trouble code read retries: 1", car.Send("tap Settings", "tap Advanced", "type Trouble code read retries many"));
        Assert.Contains("Trouble code read retries: 1", car.Send("type Trouble code read retries 99999999999"));
        car.Send("type Trouble code read retries 3", "tap Read trouble codes on connect");
        // Only the valid 3 and the toggle reach ScanToolSettings.
        Assert.Equal((3, true), (car.Get<ScanToolSettings>().DtcReadRetries, car.Get<ScanToolSettings>().ReadTroubleCodesOnConnect));
    }

    [Fact]
    public void TheChosenProtocolIsUsedAtTheNextConnect()
    {
        using var car = new CarSession();
        car.Send("tap Settings", "tap OBD2 Protocol", "set Current OBD2 Protocol SAE J1850 PWM");
        // With SAE J1850 PWM chosen, connecting throws. Only after switching to CAN 11/500 does it
        // succeed.
        Assert.ThrowsAny<Exception>(() => car.Connect());
        car.Send("set Current OBD2 Protocol ISO 15765-4 (CAN 11/500)");
        car.Connect();
        // '6' is what the CAN 11/500 choice stores, as this check pins.
        Assert.Equal('6', car.Get<ScanToolSettings>().Protocol);
    }

    [Fact]
    public void HelpListsTheTopicsOfTheHelpFilesAndOpensOne()
    {
        using var car = new CarSession();
        Assert.Contains("Connecting", car.Send("tap About / Help"));
        // Waits for text from the opened help file, which can appear after the tap returns.
        car.SendThenWaitFor("tap Protocols", "finds the vehicle's OBD2 protocol");
    }

    [Fact]
    public void AppearanceStoresTheLayoutAndPreviewsTheNavigationModeUntilLeft()
    {
        using var car = new CarSession();
        Assert.Contains("Layout: Laptop", car.Send("tap Settings", "tap Appearance", "tap Layout", "tap Laptop"));
        Assert.Contains("== Tabs Pages ==", car.Send("back", "tap Navigation", "set Menu or tabs Tabs"));
        // Choosing Tabs previews that mode while the page is open. Leaving with back restores the
        // stored Laptop layout.
        Assert.Equal(AppNavigationMode.ScrollableTabs, AppNavigationHelper.Current);
        car.Send("back");
        Assert.Equal(AppNavigationMode.Laptop, AppNavigationHelper.Current);
    }

    [Fact]
    public void AnAlertFillsItsDefaultsAndIsGivenOnceAsTheActionSettingsSayWhileConnected()
    {
        using var car = new CarSession();
        // The spoken, vibration and play lists are static, so counts are taken first and later
        // checks look only at what this test adds.
        var (spoken, vibrations, plays) = (TextToSpeech.Spoken.Count, Vibration.Vibrations.Count, AudioManager.Plays.Count);
        Assert.Contains("Engine speed (rpm) alarm: 3500", car.Send("tap Settings", "tap Alerts", "tap Engine", "tap Engine speed (rpm)"));
        // A 500 rpm warning is low enough to be passed once connected. No vibration turns off
        // vibration for the alert.
        car.Send("type Engine speed (rpm) warning 500", "back", "tap No vibration");
        car.Connect();
        // The alert is shown and spoken once, and a sound plays once with no vibration.
        Assert.Contains("Engine speed is", car.WaitFor("past the warning"));
        SpinWait.SpinUntil(() => TextToSpeech.Spoken.Count > spoken, 5000);
        Assert.StartsWith("Engine speed is", TextToSpeech.Spoken[spoken]);
        Assert.Equal((vibrations, plays + 1), (Vibration.Vibrations.Count, AudioManager.Plays.Count));
    }

    /// <summary>
    /// Row one: 3600 is above the 3500 alarm, giving Red. Row two: the alarm of -28 lies below the
    /// warning of -25, so lower is worse, and -26 passes the warning but not the alarm, giving
    /// Yellow. Row three: a warning that is not a number gives None, even above the alarm.
    /// </summary>
    [Theory]
    [InlineData("3000", "3500", 3600, State.Red)]
    [InlineData("-25", "-28", -26, State.Yellow)]
    [InlineData("x", "3500", 4000, State.None)]
    public void AThresholdIsPassedFromAboveOrBelowAsItsAlarmLies(string warning, string alarm, double value, State state) =>
        Assert.Equal(state, new AlertThreshold(true, warning, alarm).StateOf(value));

    [Fact]
    public void TheExtrasStoreRefusesAPurchaseAndShowsWhatATestPurchased()
    {
        // One product id is marked purchased before the session starts, so the Extras page lists
        // it as bought.
        InAppBilling.SetPurchasedForTest("enhanced.gm");
        using var car = new CarSession();
        car.Send("tap Settings", "tap Extras");
        Assert.Contains("GM Enhanced Diagnostics", car.WaitFor("Purchased extras"));
        car.Send("tap Enhanced Diagnostics", "tap Ford Enhanced");
        car.WaitFor("[Buy]");
        // Buying another extra is refused with a payments message. OK returns to the page with its
        // Buy button.
        car.Send("tap Buy");
        car.WaitFor("Payments are not allowed");
        Assert.Contains("[Buy]", car.Send("tap OK"));
        car.Send("back", "tap GM Enhanced");
        car.WaitFor("[Purchased]");
    }
}
