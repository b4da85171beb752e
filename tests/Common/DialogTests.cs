using Microsoft.Maui.ApplicationModel;
using OCTech.Core.IO;

namespace OBDFusion.Tests;

public sealed class DialogTests
{
    [Fact]
    public async Task AlertsReturnTheUsersAnswer()
    {
        using var app = new CommonSession();
        var confirm = app.Dialogs.ConfirmAsync("Delete the screen Gauges?");
        Assert.Contains("[OK] [Cancel]", app.WaitFor("Delete the screen"));
        app.Send("tap OK");
        Assert.True(await confirm.WaitAsync(CommonSession.Timeout));

        var name = app.Dialogs.PromptAsync("New screen", "Name it", "Screen 1");
        Assert.Contains("Answer: Screen 1", app.WaitFor("Name it"));
        app.Send("type Answer Track day");
        app.Send("tap OK");
        Assert.Equal("Track day", await name.WaitAsync(CommonSession.Timeout));

        var cancelled = app.Dialogs.PromptAsync("New screen");
        app.WaitFor("New screen");
        app.Send("tap Cancel");
        Assert.Null(await cancelled.WaitAsync(CommonSession.Timeout));
    }

    [Fact]
    public async Task QueuedAlertsShowOneAtATime()
    {
        using var app = new CommonSession();
        var first = app.Dialogs.ShowMessageDialogAsync("First", "Bluetooth is off.");
        var second = app.Dialogs.ShowCloseableAlertAsync("Second", "Coolant 110 °C", "Dismiss", null, true);
        Assert.DoesNotContain("Second", app.WaitFor("First"));

        app.Send("tap OK");
        await first.WaitAsync(CommonSession.Timeout);
        Assert.Contains("[Dismiss]", app.WaitFor("Second"));
        app.Send("tap Dismiss");
        await second.WaitAsync(CommonSession.Timeout);
    }

    [Fact]
    public async Task ProgressShowsStatusPercentAndCancels()
    {
        using var app = new CommonSession();
        using var cancel = new CancellationTokenSource();
        var progress = (await app.Dialogs.DisplayProgressBarAsync("Export", "Writing the log", cancel))!;
        progress.PercentComplete = 40;
        Assert.Contains("40%", app.WaitFor("Writing the log"));

        app.Send("tap Cancel");

        Assert.True(cancel.IsCancellationRequested);
        Assert.DoesNotContain("Writing the log", app.Send("show"));

        var spinner = await app.Dialogs.ShowSpinning("Alert", "Loading");
        app.WaitFor("Loading");
        spinner.Close();
        Assert.DoesNotContain("Loading", app.Send("show"));
    }

    [Fact]
    public async Task FilePickReturnsThePickedFileUnlessStorageIsDenied()
    {
        using var app = new CommonSession();
        File.WriteAllText(Path.Combine(app.App.DataDirectory, "trip.csv"), "time,speed");
        var pick = app.Dialogs.PickFileAsync(PickerFileType.Csv, "Open a log");
        app.WaitFor("trip.csv");
        app.Send("tap trip.csv");
        Assert.Equal("trip.csv", (await pick.WaitAsync(CommonSession.Timeout))!.FileName);

        Permissions.SetStandInStatus<Permissions.StorageRead>(PermissionStatus.Denied);
        try
        {
            Assert.Null(await app.Dialogs.PickFileAsync(PickerFileType.Csv, "Open a log").WaitAsync(CommonSession.Timeout));
        }
        finally
        {
            Permissions.SetStandInStatus<Permissions.StorageRead>(PermissionStatus.Granted);
        }
    }
}
