using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using OBDFusion.Pages.Common;
using OBDFusion.Services;
using OCTech.AppCore.PIDs;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.Utilities.SavedCodes;
using OCTech.Utilities.Settings;
using Colors = OCTech.Core.Graphics.Colors;

namespace OBDFusion.Tests;

public sealed class CommonPageTests
{
    [Fact]
    public async Task PushedPagesReturnWhenTheyClose()
    {
        using var app = new CommonSession();
        var model = new NameDetailsCollectionViewModel(app.Services.GetRequiredService<IErrorService>(), [new SelfHelpItem("P0133", "Cause", "Slow O2 sensor")], "Trouble code");
        Task<bool> Show() => MainThread.InvokeOnMainThreadAsync(() =>
            TaskCompletionSourceHelper.RunAwaiterOnClosedEvent(model, ((FlyoutPage)Application.Current!.MainPage!).Detail.Navigation.PushAsync(new NameDetailsCollectionViewPage(model))));

        var shown = Show();
        Assert.Contains("Slow O2 sensor", app.WaitFor("P0133"));
        app.Send("back");
        Assert.False(await shown.WaitAsync(CommonSession.Timeout));

        shown = Show();
        app.WaitFor("P0133");
        await MainThread.InvokeOnMainThreadAsync(() => model.Close(true));
        Assert.True(await shown.WaitAsync(CommonSession.Timeout));
        Assert.DoesNotContain("P0133", app.Send("show"));
    }

    [Fact]
    public async Task ColorPickerReturnsTheChosenColourOrNoneWhenCancelled()
    {
        using var app = new CommonSession();
        var errors = app.Services.GetRequiredService<IErrorService>();
        var pick = app.Dialogs.DisplayColorPickerAsync(Colors.Red, errors);
        Assert.Contains("#FF0000", app.WaitFor("Color Picker"));
        Assert.Contains("#00FF00", app.Send("set Hue 0.3333"));
        Assert.Contains("#007F00", app.Send("set Brightness 0.5"));
        app.Send("tap Select");
        var color = (await pick.WaitAsync(CommonSession.Timeout))!.Value;
        Assert.Equal((0f, 0.5f, 0f), (MathF.Round(color.Red, 2), MathF.Round(color.Green, 2), color.Blue));

        pick = app.Dialogs.DisplayColorPickerAsync(Colors.Blue, errors);
        Assert.Contains("#0000FF", app.WaitFor("Color Picker"));
        app.Send("tap Cancel");
        Assert.Null(await pick.WaitAsync(CommonSession.Timeout));
    }

    [Fact]
    public async Task TermsOfUseRecordTheAnswerAndContactSupportChecksTheForm()
    {
        using var app = new CommonSession();
        var legal = app.Dialogs.DisplayLegalScreensAsync();
        Assert.Contains("[Accept]", app.WaitFor("Privacy Policy"));
        app.Send("tap Accept");
        await legal.WaitAsync(CommonSession.Timeout);
        Assert.True(app.Services.GetRequiredService<Preferences>().Get(TermsOfUseViewModel.TermsOfUseAcceptedKey, false));

        var contact = app.Dialogs.DisplayContactSupportDialogAsync();
        app.WaitFor("Contact Support");
        app.Send("type Email driver.example.com");
        Assert.Contains("Enter your e-mail address.", app.Send("tap Send"));
        app.Send("type Email driver@example.com");
        app.Send("type Message The gauges freeze.");
        app.Send("tap Send");
        var sent = await contact.WaitAsync(CommonSession.Timeout);
        Assert.Equal(("driver@example.com", "The gauges freeze.", true), (sent.Email, sent.Message, sent.WasSent));
    }

    [Fact]
    public async Task PidPickerReturnsTheCheckedPids()
    {
        using var app = new CommonSession();
        var pick = app.Dialogs.DisplayPidSelectorAsync(false, new LoggableItemSelectionOptions(), i => i.DisplayName == "Engine speed");
        Assert.Contains("[x] Engine speed", app.WaitFor("Vehicle speed"));

        app.Send("tap Vehicle speed");
        app.Send("tap Done");

        var result = await pick.WaitAsync(CommonSession.Timeout);
        Assert.Equal(["Engine speed", "Vehicle speed"], result!.SelectedItems.Select(i => i.DisplayName));
    }
}
