/*
 * Drives the car screen settings pages through a CarSession and checks both the text the screen
 * shows and what is written to the preferences file. Stored reloads that file on every call, so
 * the assertions see what was persisted rather than what is held in memory. The tests cover the
 * home page's connection status and toggles, then adding, renaming and deleting screens up to the
 * service's limit. The last test picks the PIDs of a screen and checks their per-slot display
 * options.
 */
using OBDFusion.Pages.Settings.CarScreen;
using OCTech.AppCore.CarScreen;
using OCTech.Utilities.Services;

namespace OBDFusion.Tests;

public sealed class CarScreenSettingsTests
{
    /// <summary>
    /// Blocks on the async load with .Result. The path comes from the session's file path service,
    /// so it is the same file the pages write. Callers that poll use ?. because a load can give
    /// null.
    /// </summary>
    static CarScreenConfiguration Stored(CarSession car) =>
        CarScreenConfiguration.LoadFromJsonFileAsync(null!, car.Get<IFilePathService>().CreatePreferencesFilePath()).Result!;

    [Fact]
    public void Home_shows_the_connection_and_stores_the_actions_and_trouble_code_settings()
    {
        using var car = new CarSession();
        car.Send("tap Settings");
        // The page may still be loading after the tap, so the check waits for its title before
        // reading the connection line. Tapping the simulated car screen then flips the line to
        // True.
        Assert.Contains("Connected: False", car.SendThenWaitFor("tap CarPlay", "== Car Screen =="));
        Assert.Contains("Connected: True", car.Send("tap Simulated car screen"));
        Assert.Contains("Start/stop drive recording: on", car.Send("tap Start/stop drive recording"));
        Assert.Contains("Show pending codes: off", car.Send("tap Show pending codes"));
        // Each Stored call reads the file afresh, so these checks prove the toggles were saved and
        // not only shown.
        Assert.True(Stored(car).HasAction(UserInitiatedAction.DriveRecord));
        Assert.False(Stored(car).TroubleCodeConfiguration.ShowPendingCodes);
        Assert.Contains("[Record Drive]", car.Send("car Actions"));
    }

    [Fact]
    public void Screens_are_added_by_name_renamed_deleted_and_stored()
    {
        using var car = new CarSession();
        var carScreen = car.Get<ICarScreenService>();
        Microsoft.Maui.Storage.Preferences.Default.Set(CarScreenViewModel.MockCarScreenKey, true);
        car.Push(() => car.Get<CarScreenPage>());
        Assert.Contains("Screen 1", car.SendThenWaitFor("tap Screens", "Screen 1"));
        // Opens a prompt and waits until its Cancel button shows, then sends the replies and waits
        // for the prompt to close. This keeps the next step from typing into a dialog that is
        // still open.
        void Answer(string command, params string[] answer)
        {
            car.SendThenWaitFor(command, "[Cancel]");
            car.Send(answer);
            car.WaitFor("[Cancel]", shown: false);
        }

        Answer("tap Add Screen", "type Answer Motorway", "tap OK");
        car.WaitFor("*   Motorway");
        Answer("tap Add Screen", "tap Cancel");
        Answer("tap Rename", "type Answer Town", "tap OK");
        car.WaitFor("*   Town");
        // There are two screens: the first one, now renamed Town, and Motorway. The cancelled add
        // created nothing.
        Assert.Equal(2, carScreen.Screens.Count);
        Assert.Contains("Car screen: Town", car.Send("tap Town"));
        Answer("tap Delete", "tap Delete");
        car.WaitFor("*   Town", shown: false);
        // The file is written in the background, so this polls for up to five seconds until only
        // Motorway remains stored.
        Assert.True(SpinWait.SpinUntil(() => Stored(car)?.ItemConfigurations.Select(s => s.Name).SequenceEqual(["Motorway"]) == true, 5000));

        // Fills screens up to MaxScreenCount. After each add it waits for the count to rise, so
        // the next prompt is not opened before the previous screen exists.
        for (var count = carScreen.Screens.Count; count < carScreen.MaxScreenCount; count++)
        {
            Answer("tap Add Screen", "type Answer More", "tap OK");
            SpinWait.SpinUntil(() => carScreen.Screens.Count > count, 5000);
        }

        // At the limit the add command reports that it cannot execute. CanExecute is read on the
        // UI thread through car.Ui.
        Assert.False(car.Ui(() => ((CarScreenScreensViewModel)car.CurrentPage.BindingContext).AddScreenCommand.CanExecute(null)));
        Answer("tap Delete All", "tap Delete");
        Assert.True(SpinWait.SpinUntil(() => Stored(car)?.ItemConfigurations.Count == 0, 5000));
    }

    [Fact]
    public void Pids_of_a_screen_are_picked_replaced_removed_and_keep_their_display_options()
    {
        // Started with this argument, the session already has a first screen listing 4 PIDs, which
        // the wait below relies on.
        using var car = new CarSession("--carplay");
        var first = car.Get<ICarScreenService>().Screens[0];
        car.Push(() => car.Get<CarScreenPage>());
        car.SendThenWaitFor("tap Screens", "4 PIDs");
        car.SendThenWaitFor("tap Edit PIDs", "*   Engine speed");
        var offUi = false;
        // Sets the flag if any change to the PID list is raised off the main thread. The flag is
        // checked after the replace below.
        car.Ui(() => { ((CarScreenConfigurationViewModel)car.CurrentPage.BindingContext).Items.CollectionChanged += (_, _) => offUi |= !Microsoft.Maui.ApplicationModel.MainThread.IsMainThread; return 0; });
        // Adding two PIDs to the four already there makes 6, which equals MaxItemCount. Removing
        // one later leaves 5, shown as "5 PIDs".
        foreach (var pid in new[] { "Throttle position", "Timing advance" })
        {
            car.SendThenWaitFor("tap Add PID", "[Done]");
            car.Send("tap " + pid, "tap Done");
            car.WaitFor("*   " + pid);
        }

        // With no connection yet, the new PID shows dashes in place of data.
        Assert.Contains("[Timing advance] --", car.Send("car List"));
        Assert.Equal(CarScreenLoggableItemConfiguration.MaxItemCount, Stored(car).ItemConfigurations[0].LoggableItems.Count);
        Assert.False(car.Ui(() => ((CarScreenConfigurationViewModel)car.CurrentPage.BindingContext).AddCommand.CanExecute(null)));

        // The option is stored per screen Id and slot 0. Choosing dots clears the dashes option,
        // and the no-data text becomes three dots.
        car.Send("tap No data as ...");
        Assert.True(AppSettings.GetDisplayNoDataAsDots(first.Id, 0));
        Assert.False(AppSettings.GetDisplayNoDataAsDashes(first.Id, 0));
        Assert.Equal("...", AppSettings.GetNoDataText(first.Id, 0));

        // Replace swaps out the Engine speed entry, and the replacement is stored last in the
        // list.
        car.SendThenWaitFor("tap Replace", "[Done]");
        car.Send("tap Mass air flow rate", "tap Done");
        car.WaitFor("*   Engine speed", shown: false);
        Assert.Equal("Mass air flow rate", Stored(car).ItemConfigurations[0].LoggableItems.Last().Parameter!.Name);
        Assert.False(offUi);
        car.Send("tap Remove");
        car.WaitFor("*   Vehicle speed", shown: false);
        Assert.Equal(CarScreenLoggableItemConfiguration.MaxItemCount - 1, Stored(car).ItemConfigurations[0].LoggableItems.Count);
        Assert.Contains("5 PIDs", car.Send("back"));
        // After connecting, the live list must show throttle position as a number with %. The wait
        // is for a g/s value, which comes from the mass air flow entry.
        car.Connect().Send("car List");
        Assert.Matches(@"\[Throttle position\] [\d.]+ %", car.WaitFor("g/s"));
    }
}
