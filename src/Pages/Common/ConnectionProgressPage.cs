using OCTech.AppCore.Connection;

namespace OBDFusion.Pages.Common;

/// <summary>
/// The connection progress dialog: the steps of a connection to the adapter, until the connection ends.
/// </summary>
public sealed class ConnectionProgressPage : ContentPage
{
    public ConnectionProgressPage(ConnectionProgressHandler progressHandler)
    {
        Title = "Connecting";
        var status = new Label { Text = progressHandler.Status };
        progressHandler.ProgressChanged += (_, text) => Dispatcher.Dispatch(() => status.Text = text);
        Content = new VerticalStackLayout { Children = { new ActivityIndicator { IsRunning = true }, status } };
    }
}
