using Dropbox.Api;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using OBDFusion.Pages.Settings;
using OBDFusion.Services;
using OCTech.AppCore;
using OCTech.AppCore.Alerts;
using OCTech.OBD2;
using OCTech.OBD2.Communications;
using OCTech.OBD2.PIDs;
using OCTech.Utilities.Settings;
using Plugin.InAppBilling;
using Plugin.Maui.Audio;

namespace OBDFusion.Tests;

public sealed class SettingsTests
{
    [Fact]
    public void PreferenceRowsWriteTheirValuesRefuseInvalidEntriesAndSelectLongListsInTheDialog()
    {
        using var app = new SettingsSession { Selection = "Item 11" };
        var (retries, address, letter) = (2, "127.0.0.1", "Item 01");
        string[] letters = [.. Enumerable.Range(1, 15).Select(i => $"Item {i:00}")];
        Dispatcher.Main.Invoke(() => ((FlyoutPage)app.App.Screen.Window.Page!).Detail!.Navigation.PushAsync(new ContentPage
        {
            Content = new PreferenceView(new PreferencePage("Test")
            {
                { "Test", new IntPreference("Retries", () => retries, v => retries = v) { Validation = new IntPreferenceValidation { MinimumValue = 1, MaximumValue = 10 } },
                    new StringPreference("Address", () => address, v => address = v) { Validation = new IPAddressV4PreferenceValidation() },
                    new ListPreference<string>("Letter", letters, letters, () => letter, v => letter = v) },
            }, null, null),
        }));
        Assert.Contains("Enter a whole number from 1 to 10.", app.Send("type Retries 42"));
        Assert.Contains("Enter an IPv4 address", app.Send("type Address 10.0.0.300"));
        Assert.Contains("[Letter: Item 11]", app.Send("type Retries 5", "type Address 10.0.0.5", "tap Letter: Item 01", "tap Item 11"));
        Assert.Equal((5, "10.0.0.5", "Item 11"), (retries, address, letter));
    }

    [Fact]
    public void GeneralSettingsAreStoredAndTheLanguageChangesTheTexts()
    {
        using var app = new SettingsSession();
        app.Open("tap General", "tap Dark mode", "set Smoothing High", "set Language Deutsch", "back", "back");
        var general = app.Get<Preferences>().General;
        Assert.Equal((true, OCTech.Utilities.Settings.Dashboards.DashboardGaugeSmoothing.High), (general.DashboardForceDarkMode.Value, general.DashboardGaugeSmoothing.Value));
        Assert.Contains("[Allgemein]", app.Open());
    }

    [Fact]
    public void TheUnitSystemChangesTheValuesReadAndIsLockedWhileConnected()
    {
        using var app = new SettingsSession();
        app.Open("tap Units", "set Unit system Imperial");
        app.Connect();
        Assert.Equal("mph", app.Get<ScanTool>().ReadPIDAsync(StandardPIDs.Get(0x0D)!).Result!.Unit);
        var screen = app.Send("set Speed kilometres per hour");
        Assert.Contains("Disconnect to change the units.", screen);
        Assert.Contains("Speed: miles per hour", screen);
    }

    [Fact]
    public void LoggingChoosesTheParametersToLogAndTheAutoSave()
    {
        using var app = new SettingsSession();
        app.Open("tap Logging");
        app.App.Screen.WaitFor("Search parameters");
        Assert.DoesNotContain("Engine speed", app.Send("type Search parameters throttle"));
        app.Send("tap Throttle position", "tap Auto-save log");
        var pids = app.Get<Preferences>().PIDs;
        Assert.Equal((true, false), (pids.LoggedPIDs.Contains("0111"), pids.AutoSaveLog));
    }

    [Fact]
    public void SpeechSettingsGiveTheVoiceAndPitchOfTheSpokenAlerts()
    {
        using var app = new SettingsSession();
        app.Open("tap Speech");
        app.App.Screen.WaitFor("Volume");
        app.Send("set Voice Daniel (en-GB)", "set Pitch 1.5");
        var options = SpeechHelper.GetSpeechOptions(app.Get<Preferences>().Speech).Result;
        Assert.Equal(("Daniel", 1.5f), (options.Locale!.Name, options.Pitch!.Value));
    }

    [Fact]
    public void CloudSyncCopiesTheFilesToDropboxAndShowsTheErrorWhenOffline()
    {
        using var app = new SettingsSession();
        Directory.CreateDirectory(Path.Combine(app.App.DataDirectory, "Logs"));
        File.WriteAllText(Path.Combine(app.App.DataDirectory, "Logs", "trip.csv"), "rpm");
        app.Open("tap Cloud Sync", "tap Cloud Sync");
        Assert.True(SpinWait.SpinUntil(() => File.Exists(Path.Combine(DropboxClient.Folder, "Logs", "trip.csv")), 5000));
        Connectivity.SetStandInNetwork(NetworkAccess.None);
        try
        {
            app.Send("tap Automatic Sync");
            Assert.Contains("there is no Internet connection", app.App.Screen.WaitFor("Internet"));
        }
        finally
        {
            Connectivity.SetStandInNetwork(NetworkAccess.Internet, ConnectionProfile.WiFi);
        }
    }

    [Fact]
    public void AdvancedRowsWriteTheScanToolSettingsAndRefuseText()
    {
        using var app = new SettingsSession();
        Assert.Contains("Trouble code read retries: 1", app.Open("tap Advanced", "type Trouble code read retries many"));
        app.Send("type Trouble code read retries 3", "tap Read trouble codes on connect");
        Assert.Equal((3, true), (app.Get<ScanToolSettings>().DtcReadRetries, app.Get<ScanToolSettings>().ReadTroubleCodesOnConnect));
    }

    [Fact]
    public void TheChosenProtocolIsUsedAtTheNextConnect()
    {
        using var app = new SettingsSession();
        app.Open("tap OBD2 Protocol", "set Current OBD2 Protocol SAE J1850 PWM");
        Assert.ThrowsAny<Exception>(app.Connect);
        app.Send("set Current OBD2 Protocol ISO 15765-4 (CAN 11/500)");
        app.Connect();
        Assert.Equal('6', app.Get<ScanToolSettings>().Protocol);
    }

    [Fact]
    public void HelpListsTheTopicsOfTheHelpFilesAndOpensOne()
    {
        using var app = new SettingsSession();
        Assert.Contains("Connecting", app.Send("tap About / Help"));
        Assert.Contains("finds the vehicle's OBD2 protocol", app.Send("tap Protocols"));
    }

    [Fact]
    public void AppearanceStoresTheLayoutAndPreviewsTheNavigationModeUntilLeft()
    {
        using var app = new SettingsSession();
        Assert.Contains("Layout: Laptop", app.Open("tap Appearance", "tap Layout", "tap Laptop"));
        Assert.Contains("== Tabs Pages ==", app.Send("back", "tap Navigation", "set Menu or tabs Tabs"));
        Assert.Equal(AppNavigationMode.ScrollableTabs, AppNavigationHelper.Current);
        app.Send("back");
        Assert.Equal(AppNavigationMode.Laptop, AppNavigationHelper.Current);
    }

    [Fact]
    public void AnAlertFillsItsDefaultsAndIsGivenOnceAsTheActionSettingsSayWhileConnected()
    {
        using var app = new SettingsSession();
        var (spoken, vibrations, plays) = (TextToSpeech.Spoken.Count, Vibration.Vibrations.Count, AudioManager.Plays.Count);
        Assert.Contains("Engine speed (rpm) alarm: 3500", app.Open("tap Alerts", "tap Engine", "tap Engine speed (rpm)"));
        app.Send("type Engine speed (rpm) warning 500", "back", "tap No vibration");
        app.Connect();
        var screen = app.App.Screen.WaitFor("past the warning", 3);
        Assert.True(app.Dialogs.Contains("ShowCloseableAlertAsync: Engine speed") || screen.Contains("Engine speed is"));
        Assert.StartsWith("Engine speed is", TextToSpeech.Spoken[spoken]);
        Assert.Equal((vibrations, plays + 1), (Vibration.Vibrations.Count, AudioManager.Plays.Count));
    }

    [Theory]
    [InlineData("3000", "3500", 3600, State.Red)]
    [InlineData("3000", "3500", 3100, State.Yellow)]
    [InlineData("-25", "-28", -26, State.Yellow)]
    [InlineData("-25", "-28", -20, State.None)]
    [InlineData("x", "3500", 4000, State.None)]
    public void AThresholdIsPassedFromAboveOrBelowAsItsAlarmLies(string warning, string alarm, double value, State state) =>
        Assert.Equal(state, new AlertThreshold(true, warning, alarm).StateOf(value));

    [Fact]
    public void TheExtrasStoreRefusesAPurchaseAndShowsWhatATestPurchased()
    {
        InAppBilling.SetPurchasedForTest("enhanced.gm");
        using var app = new SettingsSession();
        app.Open("tap Extras");
        Assert.Contains("GM Enhanced Diagnostics", app.App.Screen.WaitFor("Purchased extras"));
        app.Send("tap Enhanced Diagnostics", "tap Ford Enhanced");
        app.App.Screen.WaitFor("[Buy]");
        app.Send("tap Buy");
        Assert.Contains("Payments are not allowed", app.App.Screen.WaitFor("App Store"));
        Assert.Contains("[Buy]", app.Send("tap OK"));
        app.Send("back", "tap GM Enhanced");
        Assert.Contains("[Purchased]", app.App.Screen.WaitFor("[Purchased]"));
    }
}
