using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Platform;

namespace OBDFusion.Tests;

// Starts the app on the text screen, as the start command does, with its data in a fresh folder.
public sealed class AppSession : IDisposable
{
    public AppSession(params string[] args)
    {
        // Each session gets its own folder, so no data is carried over between tests.
        DataDirectory = Directory.CreateTempSubdirectory("obdfusion-").FullName;
        // Environment variables are process-wide, so sessions that overlap all see the folder set
        // last. It is set before Start, so it is in place while the app is built.
        Environment.SetEnvironmentVariable("MAUI_APP_DATA_DIRECTORY", DataDirectory);
        Screen = TextScreen.Start(MauiProgram.CreateMauiApp, args);
    }

    public string DataDirectory { get; }

    public TextScreen Screen { get; }

    public string Send(string command) => Screen.Send(command).Screen;

    // Answers the alerts left open, so that none blocks the app's static dialog queue in the next session.
    public void Dispose()
    {
        // This stops after ten tries, so an alert that keeps reopening cannot hold up the cleanup.
        // Alerts are read on the UI thread.
        for (var i = 0; i < 10 && Screen.IsRunning && Dispatcher.Main.Invoke(() => Screen.Window.Alerts.Count) > 0; i++)
            Send("back");
        Screen.Dispose();
        // The folder is deleted only after the screen is disposed, so the app has quit before its
        // data goes.
        Directory.Delete(DataDirectory, true);
    }
}
