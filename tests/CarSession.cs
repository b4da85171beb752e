/*
 * Test fixture, created with using in each test, around one AppSession and one simulator. The
 * constructor gets the app past its first alert, starts the simulator and only then stores its
 * port in the app's preferences. Tests then drive the text screen through Send and WaitFor, read
 * services through Get, and run code on the UI thread through Ui. Dispose tears down in reverse:
 * scan tool and CarPlay head unit are disconnected only while the app still runs, then the app
 * session goes, then the simulator stops.
 */
using Elm327Simulator;
using Microsoft.Maui.Dispatching;
using OBDFusion.Platforms.iOS;
using OCTech.AppCore.Connection;
using OCTech.Utilities.Settings;

namespace OBDFusion.Tests;

// The app past its start alert, with the adapter simulator as its Wi-Fi adapter; the car's drive starts with the session.
// WaitFor fails the test when the screen does not show (or, with shown: false, drop) the text in time.
public sealed class CarSession : IDisposable
{
    /// <summary>
    /// The bound tests give WaitAsync and Dispose gives the scan tool's disconnect; WaitFor keeps
    /// its own 10-second default.
    /// </summary>
    public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    public CarSession(params string[] args)
    {
        App = new AppSession(args);
        App.Screen.WaitFor("Caution");
        App.Send("tap OK");
        Server = new();
        Server.Start(0);
        // Set only after Start has run, so Server.Port is read from the started server.
        Get<Preferences>().Set(ScanToolPreferences.WiFiPort, Server.Port);
    }

    public Elm327Server Server { get; }

    public AppSession App { get; }

    public T Get<T>() where T : notnull => App.Screen.Services.GetRequiredService<T>();

    /// <summary>
    /// Aggregate drops each earlier screen, so only the screen after the last command is returned;
    /// with no commands the result is "".
    /// </summary>
    public string Send(params string[] commands) => commands.Aggregate("", (_, command) => App.Send(command));

    public string SendThenWaitFor(string command, string text, bool shown = true)
    {
        App.Send(command);
        return WaitFor(text, shown: shown);
    }

    /// <summary>
    /// Polls the rendered screen every 50 ms until the case-insensitive match equals shown or the
    /// time runs out; with shown: false it waits for the text to go. The assertion reuses the last
    /// rendered screen, so the message shows exactly what was checked.
    /// </summary>
    public string WaitFor(string text, double seconds = 10, bool shown = true)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        string screen;
        while ((screen = App.Screen.Render()).Contains(text, StringComparison.OrdinalIgnoreCase) != shown && DateTime.UtcNow < end)
            Thread.Sleep(50);
        Assert.True(screen.Contains(text, StringComparison.OrdinalIgnoreCase) == shown, $"The screen {(shown ? "never showed" : "kept")} '{text}':\n{screen}");
        return screen;
    }

    /// <summary>
    /// Blocks the test thread until the main dispatcher has run func; callers with nothing to
    /// return hand back 0, as Dispose does.
    /// </summary>
    public T Ui<T>(Func<T> func) => Dispatcher.Main.Invoke(func);

    /// <summary>
    /// Blocks until connected and returns this, so a test can write new CarSession().Connect().
    /// </summary>
    public CarSession Connect()
    {
        Get<ScanTool>().ConnectAsync().GetAwaiter().GetResult();
        return this;
    }

    public async Task DriveAsync(double seconds)
    {
        await Get<ScanTool>().ConnectAsync();
        await Task.Delay(TimeSpan.FromSeconds(seconds));
        await Get<ScanTool>().DisconnectAsync();
    }

    /// <summary>
    /// Top of the flyout's detail navigation stack; the cast throws if the window's page is not a
    /// FlyoutPage.
    /// </summary>
    public Page CurrentPage => Ui(() => ((FlyoutPage)App.Screen.Window.Page!).Detail.Navigation.NavigationStack[^1]);

    /// <summary>
    /// The push is started on the UI thread but not awaited; the "show" command then returns the
    /// screen.
    /// </summary>
    public string Push(Func<Page> page)
    {
        Ui(() => ((FlyoutPage)App.Screen.Window.Page!).Detail.Navigation.PushAsync(page()));
        return App.Send("show");
    }

    public void Dispose()
    {
        // A test may have disposed the screen itself, as the restart test does, so nothing is sent
        // to a stopped app.
        if (App.Screen.IsRunning)
        {
            Get<ScanTool>().DisconnectAsync().Wait(Timeout);
            Ui(() => { CarPlayHeadUnit.Disconnect(); return 0; });
        }

        // The app goes before the simulator is stopped.
        App.Dispose();
        Server.Stop();
    }
}
