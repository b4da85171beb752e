using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using OBDFusion.Pages.Setup;
using OCTech.AppCore.Connection;
using OCTech.Mvvm.ViewModels.Setup;
using OCTech.OBD2.Communications;
using OCTech.OBD2.Units;
using OCTech.Utilities.Settings;

namespace OBDFusion.Tests;

public sealed class SetupAssistantTests
{
    static AppSession Start(Func<IServiceProvider, Page> page)
    {
        var app = new AppSession();
        app.Screen.WaitFor("Caution");
        app.Send("tap OK");
        Dispatcher.Main.Dispatch(() => ((FlyoutPage)app.Screen.Window.Page!).Detail.Navigation.PushAsync(page(app.Screen.Services)));
        return app;
    }

    [Fact]
    public void Units_step_keeps_the_chosen_system_for_the_assistant_to_save()
    {
        SetupAssistantUnitsViewModel viewModel = null!;
        using var app = Start(s => new SetupAssistantUnitsPage(viewModel = s.GetRequiredService<SetupAssistantUnitsViewModel>()));
        Assert.Contains("Metric", app.Send("show"));
        Assert.Contains("(o) Imperial", app.Send("tap Imperial"));
        app.Send("tap Next");
        Assert.True(viewModel.StatusOkPressed);

        var preferences = app.Screen.Services.GetRequiredService<Preferences>();
        AppInformationCache.Instance.UpdateUnitSystem();
        AppInformationCache.Instance.SaveToPreferences(preferences);
        Assert.Equal("Imperial", app.Screen.Services.GetRequiredService<IUnitSystemProvider>().UnitSystem.Name);
        Assert.Equal("mph", preferences.Get<string>("Unit.Speed"));
        Assert.False(AppInformationCache.Instance.UnitSystemDefaultValue);
    }

    [Fact]
    public void Connection_step_tests_the_simulated_vehicle_and_saves_the_choice()
    {
        using var app = Start(s => new SetupAssistantAdapterSelectionPage(s.GetRequiredService<SetupAssistantAdapterSelectionViewModel>()));
        Assert.Contains("Connection type: WiFi", app.Send("show"));
        app.Send("tap Next");
        app.Screen.WaitFor("[Test Connection]");
        Assert.Contains("Let's get Simulated", app.Send("tap Simulate a vehicle"));
        app.Send("tap Test Connection");
        var screen = app.Screen.WaitFor("VIN:");
        Assert.Contains("Connected to Volkswagen", screen);
        Assert.Contains("Adapter answered: on", screen);
        Assert.Equal(ConnectionType.Simulated, app.Screen.Services.GetRequiredService<Preferences>().Get(ScanToolPreferences.ConnectionType, ConnectionType.WiFi));
        Assert.Contains("How does the adapter reach this device?", app.Send("tap Next"));
    }

    [Fact]
    public void Connection_step_shows_why_the_adapter_failed()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        using var app = Start(s =>
        {
            s.GetRequiredService<Preferences>().Set(ScanToolPreferences.WiFiPort, closedPort);
            return new SetupAssistantAdapterSelectionPage(s.GetRequiredService<SetupAssistantAdapterSelectionViewModel>());
        });
        app.Send("tap Next");
        app.Screen.WaitFor("[Test Connection]");
        app.Send("tap Simulate a vehicle");
        Assert.Contains("Let's get Connected", app.Send("tap Connect to my vehicle"));
        app.Send("tap Test Connection");
        var screen = app.Screen.WaitFor("Connection failed");
        Assert.Contains($"No OBD-II adapter answers at 127.0.0.1:{closedPort}", screen);
        Assert.Contains("Adapter failed: on", screen);
    }
}
