using CommunityToolkit.Mvvm.Messaging;
using Elm327Simulator;
using LicenseServer;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Dispatching;
using OBDFusion.Platforms.iOS;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.Services;
using OCTech.OBD2.Communications;
using OCTech.Utilities.Actions;

namespace OBDFusion.Tests;

public sealed class CarPlayTests : IDisposable
{
    readonly Elm327Server server = new();
    readonly AppSession app;

    public CarPlayTests()
    {
        server.Start(0);
        app = new AppSession("--carplay");
        Service<ScanToolSettings>().Port = server.Port;
        app.Send("tap OK");
    }

    public void Dispose()
    {
        app.Dispose();
        server.Stop();
        LicenseServerClient.SetFileAccessGranted(false);
    }

    T Service<T>() where T : notnull => app.Screen.Services.GetRequiredService<T>();

    void Replug()
    {
        Dispatcher.Main.Invoke(() =>
        {
            CarPlayHeadUnit.Disconnect();
            CarPlayHeadUnit.Connect();
            return 0;
        });
        app.Send("show");
    }

    [Fact]
    public void Connected_car_screen_shows_the_active_screens_values_live_and_reads_trouble_codes()
    {
        var screen = app.Send("car List");
        Assert.Contains("[Engine speed] --", screen);

        app.Send("car Actions");
        app.Send("car Connect");
        Assert.Contains("[Connected] (disabled)", app.Screen.WaitFor("[Connected]"));
        app.Send("car List");
        Assert.Matches(@"\[Engine speed\] [\d.]+ rpm", app.Screen.WaitFor("rpm"));

        app.Send("car Actions");
        screen = app.Send("car Trouble Codes");
        Assert.Contains("[P0301 (Stored)] Cylinder 1 misfire detected", screen);
        Assert.Contains("(Pending)", screen);

        Service<ICarScreenService>().Configuration.TroubleCodeConfiguration.ShowPendingCodes = false;
        app.Send("car back");
        Assert.DoesNotContain("(Pending)", app.Send("car Trouble Codes"));
    }

    [Fact]
    public void Actions_run_only_when_the_licence_and_the_connection_allow_them()
    {
        var configuration = Service<ICarScreenService>().Configuration;
        configuration.AddAction(UserInitiatedAction.DriveRecord);
        configuration.AddAction(UserInitiatedAction.PauseResume);
        CarScreenAction? performed = null;
        Service<IMessenger>().Register<UserInitiatedActionMessage>(this, (_, m) => performed = m.Action);
        Replug();

        var screen = app.Send("car Actions");
        Assert.Contains("[Record Drive] (disabled)", screen);
        Assert.Contains("[Pause/Resume] (disabled)", screen);

        app.Send("car Connect");
        Assert.Contains("[Record Drive] (disabled)", app.Screen.WaitFor("[Connected]"));
        app.Send("car Pause/Resume");
        Assert.Same(UserInitiatedAction.PauseResume, performed);

        LicenseServerClient.SetFileAccessGranted(true);
        Replug();
        Assert.Contains("[Record Drive]\n", app.Send("car Actions") + "\n");
    }

    [Fact]
    public void App_alerts_show_on_the_car_screen_until_answered()
    {
        Service<ScanToolSettings>().Port = 1;
        app.Send("car Actions");
        app.Send("car Connect");
        Assert.Contains("Alert: Connection Failed", app.Screen.WaitFor("Alert:"));
        Assert.DoesNotContain("Alert:", app.Send("car OK"));

        Task<bool>? answer = null;
        Service<IMessenger>().Register<Task<bool>>(this, (_, task) => answer = task);
        Service<IMessenger>().Send(new TwoButtonAsyncAlertMessage("Clear codes?", "The codes will be erased.", "Clear", "Keep"), nameof(TwoButtonAsyncAlertMessage));
        Assert.Contains("Alert: Clear codes?", app.Send("show"));
        app.Send("car Keep");
        Assert.False(answer!.Result);
        Assert.StartsWith("[Gauges] [List] <Actions>", app.Send("show").Split("==== car screen ====\n")[1]);
    }
}
