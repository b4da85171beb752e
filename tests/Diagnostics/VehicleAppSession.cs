using Elm327Simulator;
using Microsoft.Extensions.DependencyInjection;
using OCTech.OBD2;
using OCTech.OBD2.Communications;

namespace OBDFusion.Tests;

/// <summary>
/// The app on the text screen with the adapter simulator, past the start alert; <see cref="Connect"/> connects the app's scan tool to it.
/// </summary>
public sealed class VehicleAppSession : IDisposable
{
    readonly Elm327Server server = new();

    public VehicleAppSession()
    {
        server.Start(0);
        App.Screen.WaitFor("Caution");
        App.Send("tap OK");
    }

    public AppSession App { get; } = new();

    public T Get<T>() where T : notnull => App.Screen.Services.GetRequiredService<T>();

    public string Send(string command) => App.Send(command);

    /// <summary>Runs a command and returns the screen once it shows <paramref name="text"/>.</summary>
    public string Send(string command, string text)
    {
        App.Send(command);
        return App.Screen.WaitFor(text);
    }

    public VehicleAppSession Connect()
    {
        Get<ScanToolSettings>().Port = server.Port;
        Get<ScanTool>().ConnectAsync().GetAwaiter().GetResult();
        return this;
    }

    public void Dispose()
    {
        App.Dispose();
        server.Stop();
    }
}
