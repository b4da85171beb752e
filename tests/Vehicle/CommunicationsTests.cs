using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using OBDFusion.Pages.Settings;
using OCTech.OBD2.CommunicationStrategies;
using OCTech.OBD2.Communications;

namespace OBDFusion.Tests;

public sealed class CommunicationsTests
{
    [Fact]
    public void Communications_settings_check_and_keep_the_address_port_adapter_and_polling()
    {
        using var app = new AppSession();
        app.Screen.WaitFor("Caution");
        app.Send("tap OK");
        Dispatcher.Main.Dispatch(() => ((FlyoutPage)app.Screen.Window.Page!).Detail.Navigation.PushAsync(ActivatorUtilities.CreateInstance<CommunicationsPage>(app.Screen.Services)));
        Assert.Contains("Address: 127.0.0.1", app.Send("show"));
        Assert.Contains("Enter an IPv4 address", app.Send("type Address 127.0.0.999"));
        Assert.Contains("Enter a whole number from 1 to 65535.", app.Send("type Port 70000"));
        app.Send("type Address 127.0.0.2");
        app.Send("type Port 35001");
        app.Send("set Connection type BluetoothLE");
        app.Send("tap Fast polling");
        app.Send("tap Choose the Bluetooth LE adapter");
        Assert.Contains("Bluetooth LE adapter: OBDBLE", app.Screen.WaitFor("OBDBLE"));

        var settings = app.Screen.Services.GetRequiredService<ScanToolSettings>();
        Assert.Equal(("127.0.0.2", 35001, ConnectionType.BluetoothLE, "OBDBLE", PollingStrategy.Fast),
            (settings.Host, settings.Port, settings.ConnectionType, settings.DeviceName, settings.PollingStrategy));
    }
}
