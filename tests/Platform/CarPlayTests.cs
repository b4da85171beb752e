/*
 * Checks the CarPlay car screen alongside the phone app; a session started with --carplay renders
 * the car screen as text that "car" commands act on. The ICarScreenService configuration is
 * changed in code, and Replug reconnects the head unit so the change shows. Actions are checked
 * against connection state and the licence flag, and app alerts sent through IMessenger must
 * appear on the car screen until answered.
 */
using CommunityToolkit.Mvvm.Messaging;
using LicenseServer;
using OBDFusion.Platforms.iOS;
using OCTech.AppCore.CarScreen;

namespace OBDFusion.Tests;

public sealed class CarPlayTests
{
    static void Replug(CarSession car)
    {
        // Disconnecting and reconnecting the head unit on the UI thread rebuilds the car screen
        // from the current configuration, and show then renders it.
        car.Ui(() =>
        {
            CarPlayHeadUnit.Disconnect();
            CarPlayHeadUnit.Connect();
            return 0;
        });
        car.Send("show");
    }

    [Fact]
    public void Connected_car_screen_shows_the_active_screens_values_live_and_reads_trouble_codes()
    {
        using var car = new CarSession("--carplay");
        // Before connecting, live values show a placeholder.
        Assert.Contains("[Engine speed] --", car.Send("car List"));
        car.Send("car Actions", "car Connect");
        // After connecting, the Connect action becomes a disabled Connected item.
        car.WaitFor("[Connected] (disabled)");
        car.Send("car List");
        Assert.Matches(@"\[Engine speed\] [\d.]+ rpm", car.WaitFor("rpm"));

        car.Send("car Actions");
        var screen = car.SendThenWaitFor("car Trouble Codes", "(Stored)");
        Assert.Contains("[P0301 (Stored)] Cylinder 1 misfire detected", screen);
        Assert.Contains("(Pending)", screen);
        // Hiding pending codes takes effect when the list is opened again.
        car.Get<ICarScreenService>().Configuration.TroubleCodeConfiguration.ShowPendingCodes = false;
        car.Send("car back");
        Assert.DoesNotContain("(Pending)", car.SendThenWaitFor("car Trouble Codes", "(Stored)"));
    }

    [Fact]
    public void Actions_run_only_when_the_licence_and_the_connection_allow_them()
    {
        using var car = new CarSession("--carplay");
        try
        {
            var carScreen = car.Get<ICarScreenService>();
            var configuration = carScreen.Configuration;
            configuration.AddAction(UserInitiatedAction.DriveRecord);
            configuration.AddAction(UserInitiatedAction.PauseResume);
            configuration.AddAction(UserInitiatedAction.BackNext);
            carScreen.AddScreenConfiguration("Motorway");
            Replug(car);
            var screen = car.Send("car Actions");
            // Without a connection, both actions are disabled.
            Assert.Contains("[Record Drive] (disabled)", screen);
            Assert.Contains("[Pause/Resume] (disabled)", screen);

            car.Send("car Connect");
            // Record Drive stays disabled after connecting until file access is granted.
            Assert.Contains("[Record Drive] (disabled)", car.WaitFor("[Connected]"));
            // Pause/Resume toggles the shared PID monitor.
            car.Send("car Pause/Resume");
            Assert.False(car.Get<IPIDMonitor>().IsMonitoring);
            car.Send("car Pause/Resume");
            Assert.True(car.Get<IPIDMonitor>().IsMonitoring);

            car.Send("car Back/Next");
            Assert.Equal("Motorway", carScreen.ActiveConfiguration!.Name);
            // In single-option mode Back/Next opens a picker, which OK and Select confirm.
            configuration.SingleOptionMode = true;
            Replug(car);
            Assert.Contains("Screen 1", car.Send("car Actions", "car Back/Next"));
            car.Send("car OK", "car Select");
            Assert.Equal("Screen 1", carScreen.ActiveConfiguration!.Name);

            // The grant is set through a static call rather than on the session, so finally clears
            // it whatever the outcome.
            LicenseServerClient.SetFileAccessGranted(true);
            Replug(car);
            Assert.Contains("[Record Drive]\n", car.Send("car Actions") + "\n");
        }
        finally
        {
            LicenseServerClient.SetFileAccessGranted(false);
        }
    }

    [Fact]
    public void App_alerts_show_on_the_car_screen_until_answered()
    {
        using var car = new CarSession("--carplay");
        // With the server stopped, Connect fails and raises an alert on the car screen, which OK
        // dismisses.
        car.Server.Stop();
        car.Send("car Actions", "car Connect");
        car.WaitFor("Alert: Connection Failed");
        Assert.DoesNotContain("Alert:", car.Send("car OK"));

        Task<bool>? answer = null;
        // Captures the task that carries the answer to the two-button alert.
        car.Get<IMessenger>().Register<Task<bool>>(this, (_, task) => answer = task);
        car.Get<IMessenger>().Send(new TwoButtonAsyncAlertMessage("Clear codes?", "The codes will be erased.", "Clear", "Keep"), nameof(TwoButtonAsyncAlertMessage));
        Assert.Contains("Alert: Clear codes?", car.Send("show"));
        // Keep is the second button, so the answer is false.
        car.Send("car Keep");
        Assert.False(answer!.Result);
        // Once the alert is answered, the car screen shows its tabs again with Actions selected.
        Assert.StartsWith("[Gauges] [List] <Actions>", car.Send("show").Split("==== car screen ====\n")[1]);
    }
}
