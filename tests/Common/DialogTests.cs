/*
 * Each test opens a CarSession, starts a dialog through IDialogService or the navigation service
 * without awaiting it, waits for its text on the screen and answers with text-screen commands
 * (tap, type, set, back). Only then is the dialog's task awaited, bounded by CarSession.Timeout,
 * so a dialog that never completes fails the test through WaitAsync's TimeoutException instead of
 * hanging it. Answers are checked both as returned values and, where the dialog writes them, in
 * services such as Preferences.
 */
using Microsoft.Maui.ApplicationModel;
using OBDFusion.Pages.Common;
using OCTech.AppCore.PIDs;
using OCTech.AppCore.Primitives;
using OCTech.Core.IO;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.Utilities.SavedCodes;
using OCTech.Utilities.Settings;
using Colors = OCTech.Core.Graphics.Colors;

namespace OBDFusion.Tests;

public sealed class DialogTests
{
    [Fact]
    public async Task AlertsReturnTheUsersAnswer()
    {
        using var car = new CarSession();
        var dialogs = car.Get<IDialogService>();
        // Not awaited here: the task completes only once Delete or Cancel is tapped.
        var confirm = dialogs.ConfirmAsync("Delete the screen Gauges?", "Delete", "Cancel");
        Assert.Contains("[Delete] [Cancel]", car.WaitFor("Delete the screen"));
        car.Send("tap Delete");
        Assert.True(await confirm.WaitAsync(CarSession.Timeout));

        var name = dialogs.PromptAsync("New screen", "Name it", "Screen 1");
        // The prompt shows its initial value, Screen 1, in the Answer field; typing replaces it,
        // so the result is Track day.
        Assert.Contains("Answer: Screen 1", car.WaitFor("Name it"));
        car.Send("type Answer Track day", "tap OK");
        Assert.Equal("Track day", await name.WaitAsync(CarSession.Timeout));
    }

    [Fact]
    public async Task QueuedAlertsShowOneAtATime()
    {
        using var car = new CarSession();
        var dialogs = car.Get<IDialogService>();
        var first = dialogs.ShowMessageDialogAsync("First alert", "Bluetooth is off.");
        var second = dialogs.ShowCloseableAlertAsync("Second alert", "Coolant 110 °C", "Dismiss", null, true);
        // The second alert must stay hidden while the first is open; it appears only after the
        // first is answered and its task has completed.
        Assert.DoesNotContain("Second alert", car.WaitFor("Bluetooth is off."));
        car.Send("tap OK");
        await first.WaitAsync(CarSession.Timeout);
        Assert.Contains("[Dismiss]", car.WaitFor("Coolant 110"));
        car.Send("tap Dismiss");
        await second.WaitAsync(CarSession.Timeout);
    }

    [Fact]
    public async Task ProgressShowsStatusPercentAndCancels()
    {
        using var car = new CarSession();
        using var cancel = new CancellationTokenSource();
        // The call returns a handle, nullable by type; setting PercentComplete to 40 must show
        // 40%, and Cancel must both cancel the caller's token source and close the dialog.
        var progress = (await car.Get<IDialogService>().DisplayProgressBarAsync("Export", "Writing the log", cancel))!;
        progress.PercentComplete = 40;
        Assert.Contains("40%", car.WaitFor("Writing the log"));
        car.Send("tap Cancel");
        Assert.True(cancel.IsCancellationRequested);
        car.WaitFor("Writing the log", shown: false);

        // The spinner stays until the caller closes its handle.
        var spinner = await car.Get<IDialogService>().ShowSpinning("Alert", "Loading");
        car.WaitFor("Loading");
        spinner.Close();
        car.WaitFor("Loading", shown: false);
    }

    [Fact]
    public async Task FilePickReturnsThePickedFileUnlessStorageIsDenied()
    {
        using var car = new CarSession();
        // The file goes into the session's data folder, which is the folder the picker must list.
        File.WriteAllText(Path.Combine(car.App.DataDirectory, "trip.csv"), "time,speed");
        var pick = car.Get<IDialogService>().PickFileAsync(PickerFileType.Csv, "Open a log");
        car.WaitFor("trip.csv");
        car.Send("tap trip.csv");
        Assert.Equal("trip.csv", (await pick.WaitAsync(CarSession.Timeout))!.FileName);

        Permissions.SetStandInStatus<Permissions.StorageRead>(PermissionStatus.Denied);
        try
        {
            Assert.Null(await car.Get<IDialogService>().PickFileAsync(PickerFileType.Csv, "Open a log").WaitAsync(CarSession.Timeout));
        }
        finally
        {
            Permissions.SetStandInStatus<Permissions.StorageRead>(PermissionStatus.Granted);
        }
    }

    [Fact]
    public async Task NameDetailsPageShowsTheItemsAndReturnsWhenLeft()
    {
        using var car = new CarSession();
        // The details page's task completes only when the user goes back.
        var model = new NameDetailsCollectionViewModel(car.Get<IErrorService>(), [new SelfHelpItem("P0133", "Cause", "Slow O2 sensor")], "Trouble code");
        var shown = car.Ui(() => car.Get<INavigationService>().View.ShowNameDetailsCollection(model, "P0133"));
        Assert.Contains("Slow O2 sensor", car.WaitFor("P0133"));
        car.Send("back");
        await shown.WaitAsync(CarSession.Timeout);
    }

    [Fact]
    public async Task ColorPickerReturnsTheChosenColourOrNoneWhenCancelled()
    {
        using var car = new CarSession();
        var errors = car.Get<IErrorService>();
        var pick = car.Get<IDialogService>().DisplayColorPickerAsync(Colors.Red, errors);
        Assert.Contains("#FF0000", car.WaitFor("Color Picker"));
        // From red at full brightness, hue 0.3333 gives #00FF00; halving the brightness gives 7F
        // for green, 127 of 255.
        Assert.Contains("#00FF00", car.Send("set Hue 0.3333"));
        Assert.Contains("#007F00", car.Send("set Brightness 0.5"));
        car.Send("tap Select");
        var color = (await pick.WaitAsync(CarSession.Timeout))!.Value;
        // Red and Green are rounded to two places, so 127/255 (0.498) counts as 0.5; Blue is
        // compared exactly.
        Assert.Equal((0f, 0.5f, 0f), (MathF.Round(color.Red, 2), MathF.Round(color.Green, 2), color.Blue));

        pick = car.Get<IDialogService>().DisplayColorPickerAsync(Colors.Blue, errors);
        Assert.Contains("#0000FF", car.WaitFor("Color Picker"));
        car.Send("tap Cancel");
        Assert.Null(await pick.WaitAsync(CarSession.Timeout));
    }

    [Fact]
    public async Task TermsOfUseRecordTheAnswerAndContactSupportChecksTheForm()
    {
        using var car = new CarSession();
        var legal = car.Get<IDialogService>().DisplayLegalScreensAsync();
        Assert.Contains("[Accept]", car.WaitFor("Privacy Policy"));
        car.Send("tap Accept");
        await legal.WaitAsync(CarSession.Timeout);
        // Accepting must also store the answer under TermsOfUseAcceptedKey.
        Assert.True(car.Get<Preferences>().Get(TermsOfUseViewModel.TermsOfUseAcceptedKey, false));

        var contact = car.Get<IDialogService>().DisplayContactSupportDialogAsync();
        car.WaitFor("Contact Support");
        // An address with no @ is refused with a message and the form stays open; the later type
        // commands replace both fields before Send.
        car.Send("type Email driver.example.com");
        Assert.Contains("Enter your e-mail address.", car.Send("tap Send"));
        car.Send("type Email driver@example.com", "type Message The gauges freeze.", "tap Send");
        var sent = await contact.WaitAsync(CarSession.Timeout);
        Assert.Equal(("driver@example.com", "The gauges freeze.", true), (sent.Email, sent.Message, sent.WasSent));
    }

    [Fact]
    public async Task SingleSelectionReturnsTheTappedItemOrNothingWhenCancelled()
    {
        using var car = new CarSession();
        var dialogs = car.Get<IDialogService>();
        SingleOptionItem[] items = [new() { Title = "Engine", Detail = "7E8" }, new() { Title = "Transmission", Detail = "7E9" }];
        var pick = dialogs.DisplaySingleSelectionDialogAsync(BasicServices.BasicPages, "Select an ECU", items);
        Assert.Contains("Transmission", car.WaitFor("7E9"));
        car.Send("tap Transmission");
        // Assert.Same: the dialog must return the caller's own item, not a copy, and then close.
        Assert.Same(items[1], await pick.WaitAsync(CarSession.Timeout));
        car.WaitFor("7E9", shown: false);

        // The list is loaded through the caller's function; the URI is shown next to its title,
        // and Cancel gives null.
        var topic = dialogs.DisplayListAsync("Help topics", () => Task.FromResult(new List<(Uri, string)> { (new Uri("https://example.com/a"), "Connecting") }));
        Assert.Contains("https://example.com/a", car.WaitFor("Connecting"));
        car.Send("tap Cancel");
        Assert.Null(await topic.WaitAsync(CarSession.Timeout));
    }

    [Fact]
    public async Task MultipleSelectionStartsFromTheCallersChoiceAndReturnsTheCheckedItemsOnBack()
    {
        using var car = new CarSession();
        MultipleOptionItem[] items = [new() { Title = "Engine" }, new() { Title = "Transmission" }, new() { Title = "ABS" }];
        // The predicate checks ABS at the start; tapping Engine checks it too, and back returns
        // the checked items in list order, Engine then ABS.
        var pick = car.Get<IDialogService>().DisplayMultipleOptionSelector(items, i => i.Title == "ABS", "Pick ECUs");
        Assert.Contains("[x] ABS", car.WaitFor("Pick ECUs"));
        car.Send("tap Engine", "back");
        Assert.Equal(["Engine", "ABS"], (await pick.WaitAsync(CarSession.Timeout)).Select(i => i.Title));
    }

    [Fact]
    public async Task PidPickerReturnsTheCheckedPids()
    {
        using var car = new CarSession();
        // Engine speed starts checked; tapping Vehicle speed and Done returns both in list order.
        var pick = car.Get<IDialogService>().DisplayPidSelectorAsync(false, new LoggableItemSelectionOptions(), i => i.DisplayName == "Engine speed");
        Assert.Contains("[x] Engine speed", car.WaitFor("Vehicle speed"));
        car.Send("tap Vehicle speed", "tap Done");
        Assert.Equal(["Engine speed", "Vehicle speed"], (await pick.WaitAsync(CarSession.Timeout))!.SelectedItems.Select(i => i.DisplayName));
    }
}
