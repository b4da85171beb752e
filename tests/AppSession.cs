using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Platform;

namespace OBDFusion.Tests;

/// <summary>
/// Starts the app on the text screen, as the start command does, with its data in a fresh folder.
/// </summary>
public sealed class AppSession : IDisposable
{
    public AppSession(params string[] args)
        : this(_ => { }, args)
    {
    }

    /// <summary>Starts the app with services of the test's own added, e.g. a garage with its vehicle.</summary>
    public AppSession(Action<IServiceCollection> configure, params string[] args)
    {
        DataDirectory = Directory.CreateTempSubdirectory("obdfusion-").FullName;
        Environment.SetEnvironmentVariable("MAUI_APP_DATA_DIRECTORY", DataDirectory);
        Screen = TextScreen.Start(() => MauiProgram.CreateMauiApp(configure), args);
    }

    public string DataDirectory { get; }

    public TextScreen Screen { get; }

    /// <summary>Runs a command and returns the screen after it.</summary>
    public string Send(string command) => Screen.Send(command).Screen;

    public void Dispose()
    {
        Screen.Dispose();
        Directory.Delete(DataDirectory, true);
    }
}
