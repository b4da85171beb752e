using Elm327Simulator;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using OCTech.OBD2;
using OCTech.OBD2.Communications;

namespace OBDFusion.Tests;

/// <summary>The app on the text screen with the in-process adapter simulator as its Wi-Fi adapter.</summary>
public sealed class CarSession : IDisposable
{
    readonly Elm327Server server = new();

    public CarSession()
    {
        server.Start(0);
        App.Screen.WaitFor("Caution");
        App.Send("tap OK");
        Get<ScanToolSettings>().Port = server.Port;
    }

    public AppSession App { get; } = new();

    public T Get<T>() where T : notnull => App.Screen.Services.GetRequiredService<T>();

    /// <summary>Connects, lets the app read the car for a while, and disconnects.</summary>
    public async Task DriveAsync(double seconds)
    {
        await Get<ScanTool>().ConnectAsync();
        await Task.Delay(TimeSpan.FromSeconds(seconds));
        await Get<ScanTool>().DisconnectAsync();
    }

    /// <summary>Opens a page on the main navigation, as the navigation service does.</summary>
    public string Push(Func<Page> page)
    {
        Dispatcher.Main.Invoke(() => ((FlyoutPage)App.Screen.Window.Page!).Detail.Navigation.PushAsync(page()));
        return App.Send("show");
    }

    public void Dispose()
    {
        App.Dispose();
        server.Stop();
    }
}
